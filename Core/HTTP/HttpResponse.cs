using SmartView2.Core;
using System.IO;

namespace HTTP
{
    public class HttpResponse : IHttpResponse
    {
        public HttpResponse(IHttpRequest request, HttpCode code, string contentType, Stream body, string headers)
        {
            this.Request = request;
            this.Code = code;
            this.ContentType = contentType;
            this.Body = body;
            this.Headers = headers;
        }

        public IHttpRequest Request { get; private set; }

        public HttpCode Code { get; private set; }

        public string ContentType { get; private set; }

        /// <summary>
        /// Sent whole, from its start, whatever its position.
        /// </summary>
        public Stream Body { get; private set; }

        /// <summary>
        /// Extra header lines, written as given after the standard ones.
        /// </summary>
        public string Headers { get; private set; }
    }
}
