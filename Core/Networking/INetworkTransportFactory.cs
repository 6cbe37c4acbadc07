/*
 * Creates transports joined to a multicast group and port on a local interface.
 */
namespace Networking
{
    public interface INetworkTransportFactory
    {
        INetworkTransport CreateMulticastListener(string group, int port, string localHost);
    }
}
