/*
 * Event bus message for mined resources: the resource item and the mined amount, both read-only
 * outside the constructor.
 */
using Models.Items;

namespace Controllers.MainManagers.EventBus.Messages
{
    public class ResourceMiningMessage : BaseEventBusMessage
    {
        public ResourceMiningMessage(ItemBase itemResource, int amount)
        {
            ItemResource = itemResource;
            Amount = amount;
        }

        public ItemBase ItemResource { get; private set; }

        public int Amount { get; private set; }
    }
}
