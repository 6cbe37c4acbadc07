// Stands in for the TV's native remote-control module: the native types its functions take and
// return, laid out as the bridge reads them.
using System;

/// <summary>
/// Plain unmanaged layouts that Module1 allocates and fills; TVInfo text fields are zero-terminated
/// within their fixed sizes.
/// </summary>
internal unsafe struct IAppCoreUnmanaged
{
    public byte Initialized;
    public byte Discovering;
    public IntPtr Connection;
    public IntPtr Added;
    public IntPtr Deleted;
    public IntPtr Keyboard;
    public TVInfo* TVs;
    public int TVCount;
    public IRemoteTouchPad* TouchPad;
}

internal unsafe struct TVInfo
{
    public fixed sbyte Name[128];
    public fixed sbyte ModelName[128];
    public fixed sbyte IP[128];
    public fixed sbyte MAC[128];
    public fixed sbyte UPnPType[128];
    public int Port;
    public int Type;
    public byte TTX;
    public byte MHP;
    public int SupportFunction;
    public int ModelYear;
    public int DeviceType;
    public fixed sbyte BluetoothMAC[18];
}

internal struct IRemoteTouchPad
{
    public byte Moved;
}

internal struct IRemoteCommunicator
{
    public byte Open;
    public byte Started;
}

internal enum NATIVEEVENTS
{
    DISCONNECT = 2
}

internal enum KEYBOARDEVENTS
{
    SHOW = 0
}

internal enum REMOCONCODE
{
}

internal enum REMOCON_TYPE
{
    REMOCON_TYPE_NORMAL,
    REMOCON_TYPENORMAL_NEXTPUSHLONGPRESS,
    REMOCON_TYPE_RELEASED
}
