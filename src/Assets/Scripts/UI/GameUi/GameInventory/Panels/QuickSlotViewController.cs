/*
 * Quick-bar slot view that shares its selection state with the owning QuickslotsPanel. Clicks
 * arrive through the event bus and are forwarded to the panel. Drops that involve the active slot
 * clear the panel's selection. Dragging and long taps are allowed only while the panel's selection
 * is locked.
 */
using Controllers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.World.Base;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    public class QuickSlotViewController : InventorySlotViewController
    {
        public UISprite BackgroundActiveSprite;

        public QuickslotsPanel ParentPanel;
        
        public bool Selected;
        protected override void AnotherSlotDropped(ItemHolderSlotViewController slotViewContr)
        {
            base.AnotherSlotDropped(slotViewContr);
            // When either slot in a drop is the active one, the selection is cleared and every
            // slot redraws.
            if (ParentPanel.ActiveSlotView == this || ParentPanel.ActiveSlotView == slotViewContr)
            {
                ParentPanel.ActiveSlotView = null;
                ParentPanel.Refresh();
            }
        }

        public override void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage.MessageType == Topic.ItemHolderSelected)
            {
                ItemHolderSelectedMessage msg = baseMessage as ItemHolderSelectedMessage;
                // Every subscriber receives the message, but only the slot that was selected
                // reacts.
                if (msg != null && msg.SelectedItemHolder.Equals(this))
                {
                    ParentPanel.OnSlotClicked(msg.SelectedItemHolder as QuickSlotViewController);
                }
            }
        }

        public override void UpdateView()
        {
            base.UpdateView();
            // An empty slot, or a panel with no active slot, cannot stay highlighted.
            if (ParentPanel.ActiveSlotView == null || ItemHolder == ItemHolder.ItemHolderNull)
            {
                Selected = false;
            }
            Background.color = Selected ? SelectedColor : UnselectedColor;
        }

        public override bool CanDrag()
        {
            return ParentPanel.IsSelectionLocked() && base.CanDrag();
        }

        public override bool CanLongTap()
        {
            return ParentPanel.IsSelectionLocked();
        }
    }
}
