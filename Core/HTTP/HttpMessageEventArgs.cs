/*
 * Carries one received HttpMessage to MessageReceived handlers.
 */
using System;

namespace HTTP
{
    public class HttpMessageEventArgs : EventArgs
    {
        public HttpMessageEventArgs(HttpMessage message)
        {
            this.Message = message;
        }

        public HttpMessage Message { get; private set; }
    }
}
