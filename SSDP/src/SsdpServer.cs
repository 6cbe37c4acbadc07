/*
 * Announces registered UPnP devices over SSDP multicast and answers discovery searches for them.
 * The constructor opens a multicast listener on the group host and port taken from UPnPAddress and
 * starts a timer. AddDevice and RemoveDevice keep a dictionary keyed by UUID and send "alive" or
 * "byebye" NOTIFY messages for each device and its direct embedded devices. Incoming M-SEARCH
 * requests get one 200 response per matching device, and Tick resends alive notices at random
 * intervals. Every access to the dictionary is under a lock on it, because Tick runs on a
 * thread-pool thread.
 */
using HTTP;
using Networking;
using System;
using System.Collections.Generic;
using System.Linq;
using SmartView2.Core;
using UPnP.DataContracts;
using System.Threading;

namespace SSDP
{
    public class SsdpServer : IDisposable, ISsdpServer
    {
        /// <summary>
        /// Static, so all instances draw their announcement intervals from one generator.
        /// </summary>
        private static readonly Random random = new Random();
        private const string UPnPAddress = "http://239.255.255.250:1900";
        private readonly Uri UPnPUri = new Uri(UPnPAddress);
        private readonly Dictionary<Guid, DeviceInfo> devices = new Dictionary<Guid, DeviceInfo>();
        /// <summary>
        /// The 100 ms first interval makes the first announcement fire right after construction;
        /// Tick then replaces it with a 60–120 second interval.
        /// </summary>
        private readonly System.Timers.Timer notificationTimer = new System.Timers.Timer(100);
        private INetworkTransportFactory transportFactory = null;
        private INetworkTransport networkTransport = null;

        public SsdpServer(INetworkTransportFactory transportFactory, string host)
        {
            this.transportFactory = transportFactory;
            this.networkTransport = this.transportFactory.CreateMulticastListener(UPnPUri.Host, UPnPUri.Port, host);
            this.networkTransport.MessageReceived += networkTransport_MessageReceived;
            this.notificationTimer.Elapsed += Tick;
            // Enabled only after both handlers are attached, so no tick runs before the timer is
            // wired.
            this.notificationTimer.Enabled = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stops further scheduled ticks before the byebye messages below are sent.
                this.notificationTimer.Enabled = false;
                this.notificationTimer.Dispose();

                lock (this.devices)
                {
                    foreach (DeviceInfo device in this.devices.Values)
                    {
                        this.NotifyDevice(device, "byebye");

                        foreach (DeviceInfo embeddedDevice in device.Devices)
                            this.NotifyDevice(embeddedDevice, "byebye");
                    }
                    this.devices.Clear();
                }

                // The handler is detached before the transport is disposed, so no search is
                // answered on a disposed transport.
                this.networkTransport.MessageReceived -= networkTransport_MessageReceived;
                this.networkTransport.Dispose();
            }
        }

        public void AddDevice(Guid UUID, DeviceInfo dev)
        {
            lock (this.devices)
            {
                // A UUID that is already registered is ignored, and its device is not announced
                // again.
                if (!this.devices.ContainsKey(UUID))
                {
                    this.devices.Add(UUID, dev);
                    this.NotifyDevice(dev, "alive");

                    // Only one level of embedded devices is announced; devices nested deeper are
                    // not.
                    foreach (DeviceInfo childDevice in dev.Devices)
                        this.NotifyDevice(childDevice, "alive");
                }
            }
        }

        public void RemoveDevice(Guid UUID)
        {
            lock (this.devices)
            {
                DeviceInfo device;
                if (this.devices.TryGetValue(UUID, out device))
                {
                    this.devices.Remove(UUID);
                    this.NotifyDevice(device, "byebye");

                    foreach (DeviceInfo embeddedDevice in device.Devices)
                        this.NotifyDevice(embeddedDevice, "byebye");
                }
            }
        }

        private void networkTransport_MessageReceived(object sender, HttpMessageEventArgs e)
        {
            if (e.Message.Method == "M-SEARCH")
            {
                // The search target header picks which devices reply; "ssdp:all" becomes null, so
                // the filter below accepts every device, as it does for an empty value.
                string typeFilter = e.Message["ST"];

                if (typeFilter == "ssdp:all")
                    typeFilter = null;

                lock (this.devices)
                {
                    // Candidates are the top-level devices followed by their direct embedded
                    // devices; for example, one device with two children gives three candidates.
                    foreach (DeviceInfo dev in this.devices.Values.Concat(this.devices.Values.SelectMany(i => i.Devices)))
                    {
                        // Exact string comparison, so a search target matches only a device whose
                        // DeviceType equals it.
                        if (!String.IsNullOrEmpty(typeFilter) && typeFilter != dev.DeviceType)
                            continue;

                        // The reply goes to the searcher's remote address rather than to the
                        // multicast group.
                        var response = new HttpMessage(e.Message.RemoteAddress, String.Empty)
                                                                                    {
                                                                                        {"CACHE-CONTROL","max-age = 600"},
                                                                                        {"DATE",DateTime.Now.ToString("R")},
                                                                                        {"EXT",""},
                                                                                        {"LOCATION",dev.InfoAddress.ToString()},
                                                                                        {"SERVER",HttpServer.Signature},
                                                                                        {"ST",dev.DeviceType},
                                                                                        {"USN",dev.UniqueServiceName}
                                                                                    };
                        response.Code = 200;
                        response.Status = "OK";

                        // One response is sent per matching device.
                        this.networkTransport.SendRequest(response);
                    }
                }
            }
        }

        private void NotifyDevice(DeviceInfo dev, string type)
        {
            // Sent to the multicast group; type becomes the NTS value, "ssdp:alive" or
            // "ssdp:byebye".
            var message = new HttpMessage(UPnPUri, "NOTIFY", "*")
                                {
                                    {"HOST","239.255.255.250:1900"},
                                    {"CACHE-CONTROL","max-age = 600"},
                                    {"LOCATION",dev.InfoAddress.ToString()},
                                    {"SERVER",HttpServer.Signature},
                                    {"NTS","ssdp:"+type},
                                    {"NT",dev.DeviceType},
                                    {"USN",dev.UniqueServiceName}
                                };

            this.networkTransport.SendRequest(message);
        }

        private void Tick(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Random.Next excludes its upper bound, so the next tick comes after 60000 to 119999
            // ms; for example, the first tick at 100 ms might set the next one to 87000 ms.
            this.notificationTimer.Interval = random.Next(60000, 120000);

            lock (this.devices)
            foreach (DeviceInfo device in this.devices.Values)
            {
                this.NotifyDevice(device, "alive");

                foreach (DeviceInfo embeddedDevice in device.Devices)
                    this.NotifyDevice(embeddedDevice, "alive");
            }
        }
    }
}
