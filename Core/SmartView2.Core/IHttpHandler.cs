/*
 * Answers requests whose path matches Prefix; a trailing * matches any continuation.
 */
namespace SmartView2.Core
{
    public interface IHttpHandler
    {
        string Prefix { get; }

        IHttpResponse HandleRequest(IHttpRequest request);
    }
}
