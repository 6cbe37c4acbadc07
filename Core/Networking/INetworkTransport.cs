/*
 * A disposable channel that raises HTTP-formatted messages it receives and sends messages.
 */
using HTTP;
using System;

namespace Networking
{
    public interface INetworkTransport : IDisposable
    {
        event EventHandler<HttpMessageEventArgs> MessageReceived;

        void SendRequest(HttpMessage message);
    }
}
