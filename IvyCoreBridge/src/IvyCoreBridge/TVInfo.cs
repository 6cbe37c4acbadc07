/*
 * Describes one discovered TV as a plain struct laid out for marshaling, with its strings held as
 * fixed-size inline character buffers.
 */
using System;
using System.Runtime.InteropServices;

namespace IvyCoreBridge
{
    public struct TVInfo
    {
        /// <summary>
        /// ByValTStr with SizeConst 128 reserves 128 characters inline, terminator included, so a
        /// longer string is cut short when marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Name;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string ModelName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string IP;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string MAC;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string UPnPType;
        public int Port;
        public int Type;
        public bool TTX;
        public bool MHP;
        public int SupportFunction;
        public int ModelYear;
        public int DeviceType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
        public string BluetoothMAC;
    }
}
