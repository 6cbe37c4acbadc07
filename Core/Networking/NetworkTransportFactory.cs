/*
 * Builds each multicast listener as a new UdpTransport, which starts receiving as soon as it is
 * created.
 */
namespace Networking
{
    public class NetworkTransportFactory : INetworkTransportFactory
    {
        public INetworkTransport CreateMulticastListener(string group, int port, string localHost)
        {
            return new UdpTransport(group, port, localHost);
        }
    }
}
