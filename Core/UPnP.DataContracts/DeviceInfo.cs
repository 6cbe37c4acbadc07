/*
 * Describes a UPnP device: its addresses, type, unique service name and nested devices, which
 * start as an empty array.
 */
using System;

namespace UPnP.DataContracts
{
    public class DeviceInfo
    {
        public Uri LocalAddress { get; set; }

        public Uri InfoAddress { get; set; }

        public string DeviceType { get; set; }

        public string UniqueServiceName { get; set; }

        public DeviceInfo[] Devices { get; set; } = new DeviceInfo[0];
    }
}
