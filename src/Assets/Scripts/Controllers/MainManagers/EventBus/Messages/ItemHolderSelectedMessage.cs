/*
 * Event bus message with the selected item holder, held as a plain MonoBehaviour, so the message
 * does not fix its concrete view type.
 */
using UnityEngine;

namespace Controllers.MainManagers.EventBus.Messages
{
    public class ItemHolderSelectedMessage : BaseEventBusMessage
    {
        public ItemHolderSelectedMessage(MonoBehaviour selectedItemHolder)
        {
            SelectedItemHolder = selectedItemHolder;
        }

        // the inventory slot view that was selected
        public MonoBehaviour SelectedItemHolder { get; private set; }
    }
}
