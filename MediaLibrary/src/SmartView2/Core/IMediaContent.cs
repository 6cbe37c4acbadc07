/*
 * Declares no members, so implementing it adds nothing to a type.
 */
namespace SmartView2.Core
{
    public interface IMediaContent
    {
    }
}
