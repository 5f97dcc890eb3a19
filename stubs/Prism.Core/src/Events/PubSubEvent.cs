// Stand-in for Prism's PubSubEvent (Prism.Events), which is not served here. The HB abstractions
// only derive their lifecycle events from it.
namespace Prism.Events
{
    /// <summary>
    /// Base of an event without payload that the event aggregator hands out.
    /// </summary>
    public class PubSubEvent
    {
        public PubSubEvent()
        {
        }
    }
}
