/*
 * Contract for the events that ServerEventStore queues. Fire notifies the event's own subscribers.
 */
namespace drataVio.core.serverEvent
{
    public interface IServerEvent
    {
        void Fire();
    }
}
