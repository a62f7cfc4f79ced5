/*
 * Carries no data; receiving it on its topic is the whole signal.
 */
namespace Controllers.MainManagers.EventBus.Messages
{
    public class KilledByPlayerMessage : BaseEventBusMessage
    {
    }
}
