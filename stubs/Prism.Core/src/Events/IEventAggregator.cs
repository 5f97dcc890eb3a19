// Stand-in for Prism's IEventAggregator (Prism.Events), which is not served here. The HB
// abstractions pass it to additional tasks; no member of it is called.
namespace Prism.Events
{
    /// <summary>
    /// Hands out the events that additional tasks subscribe to.
    /// </summary>
    public interface IEventAggregator
    {
    }
}
