/*
 * Event bus message for a finished craft: the crafted item and its amount, both fixed when the
 * message is built.
 */
using Models.Items;

namespace Controllers.MainManagers.EventBus.Messages
{
    public class FinishCraftMessage : BaseEventBusMessage
    {
        public FinishCraftMessage(ItemBase item, int amount)
        {
            Item = item;
            Amount = amount;
        }

        public ItemBase Item { get; private set; }

        public int Amount { get; private set; }
    }
}
