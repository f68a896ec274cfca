// Stand-in for Prism's Events (EventAggregator), written for Dispatch because Prism is not served here.
namespace Prism.Events
{
    /// <summary>Event aggregator service; Dispatch only injects it.</summary>
    public interface IEventAggregator
    {
    }

    /// <summary>Event aggregator with no events; Dispatch publishes none.</summary>
    public class EventAggregator : IEventAggregator
    {
    }
}
