/*
 * Gets each EventBus message for its subscribed topics; MessageType names the topic.
 */
namespace Controllers.MainManagers.EventBus
{
    public interface ISubscriber
    {
        void ReceiveMessage(BaseEventBusMessage baseMessage);
    }
}
