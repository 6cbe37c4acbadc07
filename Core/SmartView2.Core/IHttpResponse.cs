/*
 * What the server writes back: status, content type, body stream and extra headers.
 */
using System.IO;

namespace SmartView2.Core
{
    public interface IHttpResponse
    {
        HttpCode Code { get; }

        string ContentType { get; }

        Stream Body { get; }

        string Headers { get; }
    }
}
