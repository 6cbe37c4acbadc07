/*
 * Tests an SSDP server end to end over loopback multicast: a multicast listener collects the
 * NOTIFY messages the server sends, and a UDP client sends M-SEARCH requests and gathers the
 * unicast replies. The test registers a root device with two embedded devices and checks the alive
 * announcements and the search answers. It then removes the device and checks the byebye notices
 * and that searches go unanswered. Both helpers end on a quiet timeout, so each assertion sees
 * only what arrived within those windows.
 */
using HTTP;
using Networking;
using SSDP;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UPnP.DataContracts;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, which keeps tests that share port 1900
    /// from interfering.
    /// </summary>
    [Collection("SSDP")]
    public class SsdpTests
    {
        private static DeviceInfo Device(string type)
        {
            return new DeviceInfo { LocalAddress = new Uri("http://127.0.0.1:8080"), InfoAddress = new Uri("http://127.0.0.1:8080/" + type + ".xml"), DeviceType = type, UniqueServiceName = "uuid:1::" + type };
        }

        private static List<HttpMessage> Take(BlockingCollection<HttpMessage> messages, int quietMilliseconds)
        {
            var taken = new List<HttpMessage>();
            HttpMessage message;
            // Each message that arrives restarts the wait, so the loop ends only after a full
            // quiet period and has no upper bound while traffic continues.
            while (messages.TryTake(out message, quietMilliseconds))
                taken.Add(message);
            return taken;
        }

        private static List<HttpMessage> Search(UdpClient searcher, string st)
        {
            var search = new HttpMessage(new Uri("http://239.255.255.250:1900"), "M-SEARCH", "*") { { "HOST", "239.255.255.250:1900" }, { "MAN", "\"ssdp:discover\"" }, { "MX", "1" }, { "ST", st } };
            byte[] data = Encoding.UTF8.GetBytes(search.ToString());
            searcher.Send(data, data.Length, new IPEndPoint(IPAddress.Parse("239.255.255.250"), 1900));
            var replies = new List<HttpMessage>();
            // Receive throws SocketException once 500 ms pass with no reply, and that exception is
            // the only way out of the loop below.
            searcher.Client.ReceiveTimeout = 500;
            try
            {
                while (true)
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    replies.Add(HttpMessage.Parse(null, Encoding.UTF8.GetString(searcher.Receive(ref from))));
                }
            }
            catch (SocketException)
            {
            }
            return replies;
        }

        [Fact]
        public void AnnouncesRepeatsAnswersSearchesAndSaysByebye()
        {
            var device = Device("upnp:rootdevice");
            device.Devices = new[] { Device("urn:a"), Device("urn:b") };
            var notices = new BlockingCollection<HttpMessage>();
            using (var listener = new NetworkTransportFactory().CreateMulticastListener("239.255.255.250", 1900, "127.0.0.1"))
            using (var searcher = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                listener.MessageReceived += (s, e) => { if (e.Message.Method == "NOTIFY") notices.Add(e.Message); };
                searcher.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.Loopback.GetAddressBytes());
                using (var server = new SsdpServer(new NetworkTransportFactory(), "127.0.0.1"))
                {
                    var id = Guid.NewGuid();
                    server.AddDevice(id, device);
                    // A second AddDevice with the same id is expected to be ignored: urn:c never
                    // answers a search below. Removing an unknown id is expected to change
                    // nothing.
                    server.AddDevice(id, Device("urn:c"));
                    server.RemoveDevice(Guid.NewGuid());

                    // AddDevice announces at once; the 100 ms first tick announces again unless a
                    // busy machine let it pass before AddDevice, or fire twice.
                    var alive = Take(notices, 1000);
                    Assert.Equal(new[] { "upnp:rootdevice", "urn:a", "urn:b" }, alive.Take(3).Select(m => m["NT"]));
                    // Announcements must arrive in whole rounds of three, one per device type.
                    Assert.Equal(0, alive.Count % 3);
                    Assert.All(alive, m => Assert.Equal("ssdp:alive", m["NTS"]));
                    Assert.All(alive, m => Assert.Equal("http://127.0.0.1:8080/" + m["NT"] + ".xml", m["LOCATION"]));
                    Assert.All(alive, m => Assert.Equal("uuid:1::" + m["NT"], m["USN"]));

                    var one = Search(searcher, "urn:b");
                    Assert.Equal(200, Assert.Single(one).Code);
                    Assert.Equal("uuid:1::urn:b", one[0]["USN"]);
                    Assert.Equal(new[] { "upnp:rootdevice", "urn:a", "urn:b" }, Search(searcher, "ssdp:all").Select(m => m["ST"]));
                    // An empty ST is expected to be answered for all three types, the same as
                    // ssdp:all.
                    Assert.Equal(3, Search(searcher, "").Count);
                    Assert.Empty(Search(searcher, "urn:c"));

                    // A first tick that a busy thread pool held back may still bring alive notices.
                    server.RemoveDevice(id);
                    // Only byebye notices are compared, because late alive notices may come in
                    // between them.
                    Assert.Equal(new[] { "upnp:rootdevice ssdp:byebye", "urn:a ssdp:byebye", "urn:b ssdp:byebye" },
                        Take(notices, 500).Select(m => m["NT"] + " " + m["NTS"]).Where(m => m.EndsWith("byebye")));
                    Assert.Empty(Search(searcher, "ssdp:all"));
                    server.AddDevice(id, Device("urn:d"));
                }
                // Disposing the server while urn:d is still registered is expected to end with its
                // byebye after its alive.
                var last = Take(notices, 500).Select(m => m["NT"] + " " + m["NTS"]).ToList();
                Assert.Equal("urn:d ssdp:alive", last.First());
                Assert.Equal("urn:d ssdp:byebye", last.Last());
                Assert.Empty(Search(searcher, "ssdp:all"));
            }
        }
    }
}
