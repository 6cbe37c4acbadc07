/*
 * Status codes the HTTP server writes; each value is the number sent.
 */
namespace SmartView2.Core
{
    public enum HttpCode
    {
        Ok = 200,
        NotFound = 404,
        InternalServerError = 500
    }
}
