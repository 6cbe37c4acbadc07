/*
 * What a handler can read of a request: method, path, headers by name, and body.
 */
namespace SmartView2.Core
{
    public interface IHttpRequest
    {
        string Method { get; }

        string Path { get; }

        string this[string header] { get; }

        string Body { get; }
    }
}
