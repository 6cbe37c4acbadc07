/*
 * Registers and withdraws devices, keyed by UUID, with the SSDP server.
 */
using System;
using UPnP.DataContracts;

namespace SmartView2.Core
{
    public interface ISsdpServer
    {
        void AddDevice(Guid UUID, DeviceInfo dev);

        void RemoveDevice(Guid UUID);
    }
}
