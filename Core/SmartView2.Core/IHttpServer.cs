/*
 * A server reachable at ServerUrl that routes each request to one of the handlers added to it.
 */
namespace SmartView2.Core
{
    public interface IHttpServer
    {
        string ServerUrl { get; }

        void AddHandler(IHttpHandler handler);
    }
}
