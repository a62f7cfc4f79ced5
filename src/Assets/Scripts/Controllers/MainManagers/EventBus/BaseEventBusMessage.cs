namespace Controllers.MainManagers.EventBus
{
    /// <summary>
    /// Base of the messages sent through the event bus; the bus stamps the topic it was published to
    /// </summary>
    public abstract class BaseEventBusMessage
    {
        public Topic MessageType { get; set; }
    }
}
