/*
 * A public class with no members, so its instances carry no state.
 */
namespace SmartView2.Core
{
    public class QueueConfig
    {
    }
}
