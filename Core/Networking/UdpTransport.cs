/*
 * Carries HTTP-formatted messages over UDP multicast. The constructor binds, joins the group, then
 * starts a background thread. That thread parses each datagram with the sender as RemoteAddress
 * and raises MessageReceived on itself. SendRequest serializes a message and sends it to the host
 * and port of its RemoteAddress. Dispose closes the socket, which ends the receive loop.
 */
using HTTP;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Networking
{
    /// <summary>
    /// A UDP socket bound to the port with address reuse, joined to the group on the local
    /// interface and sending through it. Each datagram received is raised as one HttpMessage.
    /// </summary>
    public class UdpTransport : INetworkTransport
    {
        private readonly Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

        public UdpTransport(string group, int port, string localHost)
        {
            IPAddress local = IPAddress.Parse(localHost);
            // Address reuse has to be set before Bind so that other sockets can bind the same
            // port.
            this.socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            this.socket.Bind(new IPEndPoint(IPAddress.Any, port));
            this.socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(IPAddress.Parse(group), local));
            this.socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, local.GetAddressBytes());
            new Thread(this.Receive) { IsBackground = true }.Start();
        }

        public event EventHandler<HttpMessageEventArgs> MessageReceived;

        public void SendRequest(HttpMessage message)
        {
            byte[] data = Encoding.UTF8.GetBytes(message.ToString());
            lock (this.socket)
                this.socket.SendTo(data, new IPEndPoint(IPAddress.Parse(message.RemoteAddress.Host), message.RemoteAddress.Port));
        }

        public void Dispose()
        {
            this.socket.Close();
        }

        private void Receive()
        {
            var buffer = new byte[65536];
            while (true)
            {
                EndPoint sender = new IPEndPoint(IPAddress.Any, 0);
                int count;
                try
                {
                    count = this.socket.ReceiveFrom(buffer, ref sender);
                }
                catch (SocketException e) when (e.SocketErrorCode == SocketError.ConnectionReset)
                {
                    // On UDP, ConnectionReset reports an earlier send that was refused; the socket
                    // stays usable, so receiving goes on.
                    continue;
                }
                catch (Exception)
                {
                    // Any other error ends the thread, including the one raised once Close has
                    // run.
                    return;
                }
                HttpMessage message;
                try
                {
                    var remote = (IPEndPoint)sender;
                    message = HttpMessage.Parse(new Uri(String.Format("http://{0}:{1}", remote.Address, remote.Port)), Encoding.UTF8.GetString(buffer, 0, count));
                }
                catch (FormatException)
                {
                    // Datagrams whose start line is not HTTP are skipped.
                    continue;
                }
                // Handlers run on the receive thread, so a slow handler delays the next datagram.
                this.MessageReceived?.Invoke(this, new HttpMessageEventArgs(message));
            }
        }
    }
}
