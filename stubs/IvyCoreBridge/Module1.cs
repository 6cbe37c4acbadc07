// Stands in for the TV's native remote-control module: its functions as the bridge calls them,
// talking to the TV stand-in (StandInTV) instead of a TV on the network.
using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Keeps one IAppCoreUnmanaged and one IRemoteCommunicator in unmanaged memory, made on the first
/// GetAppCore and freed by a module-unload handler. Initialize stores the bridge's four callbacks,
/// which are later called as stdcall function pointers. A refresh copies StandInTV.TVs into a new
/// TVInfo array, matched to the old one by IP only: it raises Deleted for IPs that are gone and
/// Added for new ones, then replaces the old array. Commands are recorded as text in
/// StandInTV.Received. A std.basic_string is handled as a data pointer and length pair.
/// </summary>
internal static unsafe class Module1
{
    static IAppCoreUnmanaged* appCore;
    static IRemoteCommunicator* communicator;

    static T* New<T>() where T : unmanaged
    {
        T* p = (T*)Marshal.AllocHGlobal(sizeof(T));
        *p = default(T);
        return p;
    }

    public static IAppCoreUnmanaged* GetAppCore()
    {
        if (appCore == null)
        {
            appCore = New<IAppCoreUnmanaged>();
            appCore->TouchPad = New<IRemoteTouchPad>();
            communicator = New<IRemoteCommunicator>();
            ModuleSupport.ModuleUninitializer._ModuleUninitializer.AddHandler(delegate
            {
                if (appCore == null)
                    return;
                DeInitialize(appCore);
                Marshal.FreeHGlobal((IntPtr)appCore->TouchPad);
                Marshal.FreeHGlobal((IntPtr)appCore);
                Marshal.FreeHGlobal((IntPtr)communicator);
                appCore = null;
            });
        }
        return appCore;
    }

    public static void Initialize(IAppCoreUnmanaged* core, IntPtr connection, IntPtr added, IntPtr deleted, IntPtr keyboard)
    {
        DeInitialize(core);
        core->Connection = connection;
        core->Added = added;
        core->Deleted = deleted;
        core->Keyboard = keyboard;
        core->Initialized = 1;
    }

    public static IRemoteTouchPad* GetTouchPad(IAppCoreUnmanaged* core)
    {
        return core->TouchPad;
    }

    public static bool IsInitialized(IAppCoreUnmanaged* core)
    {
        return core->Initialized != 0;
    }

    public static void StartDeviceDiscovery(IAppCoreUnmanaged* core)
    {
        core->Discovering = core->Initialized;
        RefreshUPnP(core);
    }

    public static void StopDeviceDiscovery(IAppCoreUnmanaged* core)
    {
        core->Discovering = 0;
    }

    public static void RefreshUPnP(IAppCoreUnmanaged* core)
    {
        if (core->Discovering == 0)
            return;
        int count = StandInTV.TVs.Count;
        TVInfo* found = (TVInfo*)Marshal.AllocHGlobal(count * sizeof(TVInfo));
        for (int i = 0; i < count; i++)
            Write(found + i, StandInTV.TVs[i]);
        for (int i = 0; i < core->TVCount; i++)
            if (IndexOf(found, count, core->TVs + i) < 0)
                ((delegate* unmanaged[Stdcall]<TVInfo*, void>)core->Deleted)(core->TVs + i);
        for (int i = 0; i < count; i++)
            if (IndexOf(core->TVs, core->TVCount, found + i) < 0)
                ((delegate* unmanaged[Stdcall]<TVInfo*, void>)core->Added)(found + i);
        Marshal.FreeHGlobal((IntPtr)core->TVs);
        core->TVs = found;
        core->TVCount = count;
    }

    static void Write(TVInfo* tv, IvyCoreBridge.TVInfo from)
    {
        *tv = default(TVInfo);
        Copy(tv->Name, 128, from.Name);
        Copy(tv->ModelName, 128, from.ModelName);
        Copy(tv->IP, 128, from.IP);
        Copy(tv->MAC, 128, from.MAC);
        Copy(tv->UPnPType, 128, from.UPnPType);
        Copy(tv->BluetoothMAC, 18, from.BluetoothMAC);
        tv->Port = from.Port;
        tv->Type = from.Type;
        tv->TTX = (byte)(from.TTX ? 1 : 0);
        tv->MHP = (byte)(from.MHP ? 1 : 0);
        tv->SupportFunction = from.SupportFunction;
        tv->ModelYear = from.ModelYear;
        tv->DeviceType = from.DeviceType;
    }

    static void Copy(sbyte* to, int size, string s)
    {
        byte[] bytes = Encoding.Default.GetBytes(s ?? "");
        for (int i = 0; i < bytes.Length && i < size - 1; i++)
            to[i] = (sbyte)bytes[i];
    }

    static int IndexOf(TVInfo* tvs, int count, TVInfo* tv)
    {
        for (int i = 0; i < count; i++)
            if (new string(tvs[i].IP) == new string(tv->IP))
                return i;
        return -1;
    }

    public static void Disconnect(IAppCoreUnmanaged* core)
    {
        if (core->Initialized != 0)
            ((delegate* unmanaged[Stdcall]<NATIVEEVENTS, void>)core->Connection)(NATIVEEVENTS.DISCONNECT);
    }

    public static void SendRemoteKey(IAppCoreUnmanaged* core, REMOCONCODE key, REMOCON_TYPE type)
    {
        StandInTV.Received.Add("key " + (int)key + " " + type);
    }

    public static void DeInitialize(IAppCoreUnmanaged* core)
    {
        Marshal.FreeHGlobal((IntPtr)core->TVs);
        IRemoteTouchPad* touchPad = core->TouchPad;
        *core = default(IAppCoreUnmanaged);
        core->TouchPad = touchPad;
    }

    public static void SendChar(IAppCoreUnmanaged* core, sbyte c)
    {
        StandInTV.Received.Add("char " + c);
    }

    public static void SendKeyInputEnd(IAppCoreUnmanaged* core)
    {
        StandInTV.Received.Add("input end");
    }

    public static void ShowKeyboard(string text)
    {
        std.basic_string* s = New<std.basic_string>();
        fixed (byte* p = Encoding.UTF8.GetBytes(text + "\0"))
            assign(s, (sbyte*)p);
        if (appCore != null && appCore->Initialized != 0)
            ((delegate* unmanaged[Stdcall]<KEYBOARDEVENTS, std.basic_string*, void>)appCore->Keyboard)(KEYBOARDEVENTS.SHOW, s);
        ll(s);
        Marshal.FreeHGlobal((IntPtr)s);
    }

    struct Text
    {
        public IntPtr Data;
        public uint Length;
    }

    public static sbyte* c_str(std.basic_string* s)
    {
        return (sbyte*)((Text*)s)->Data;
    }

    public static uint size(std.basic_string* s)
    {
        return ((Text*)s)->Length;
    }

    public static void assign(std.basic_string* s, sbyte* p)
    {
        uint length = 0;
        while (p[length] != 0)
            length++;
        IntPtr data = Marshal.AllocHGlobal((int)length + 1);
        Buffer.MemoryCopy(p, (void*)data, length + 1, length + 1);
        ll(s);
        ((Text*)s)->Data = data;
        ((Text*)s)->Length = length;
    }

    public static void nr(std.basic_string* s, std.basic_string* from)
    {
        *(Text*)s = default(Text);
        if (c_str(from) != null)
            assign(s, c_str(from));
    }

    public static void ll(std.basic_string* s)
    {
        Marshal.FreeHGlobal(((Text*)s)->Data);
        *(Text*)s = default(Text);
    }

    public static void TouchUp(IRemoteTouchPad* touchPad, int tapCount)
    {
        StandInTV.Received.Add("tap " + tapCount);
        touchPad->Moved = 0;
    }

    public static bool IsMoved(IRemoteTouchPad* touchPad)
    {
        return touchPad->Moved != 0;
    }

    public static void SetSensitivity(IRemoteTouchPad* touchPad, int moveCount, float x, float y)
    {
        StandInTV.Received.Add("sensitivity " + moveCount + " " + x + " " + y);
    }

    public static void SetNavigationOnly(IRemoteTouchPad* touchPad)
    {
        StandInTV.Received.Add("navigation only");
    }

    public static void SetChVolOnly(IRemoteTouchPad* touchPad)
    {
        StandInTV.Received.Add("channel and volume only");
    }

    public static IRemoteCommunicator* GetRemoteCommunicator()
    {
        GetAppCore();
        return communicator;
    }

    public static void mp(IRemoteCommunicator* rc)
    {
        rc->Open = 1;
    }

    public static void ms(IRemoteCommunicator* rc)
    {
        rc->Started = rc->Open;
    }

    public static void mq(IRemoteCommunicator* rc, int type, int x, int y, int a, int b, int c)
    {
        if (rc->Started == 0)
            return;
        StandInTV.Received.Add("touch " + type + " " + x + " " + y + " " + a + " " + b + " " + c);
        appCore->TouchPad->Moved = 1;
    }

    public static void mr(IRemoteCommunicator* rc)
    {
        rc->Started = 0;
    }
}
