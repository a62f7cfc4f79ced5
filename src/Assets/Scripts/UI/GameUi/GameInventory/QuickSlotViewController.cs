/*
 * Quick-slot version of the inventory slot view that reports clicks and drops to its
 * QuickslotsPanel and shows a selected or unselected background.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.EventBus;
using Assets.Scripts.Controllers.MainManagers.EventBus.Messages;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class QuickSlotViewController : InventorySlotViewController
    {
        public UISprite BackgroundActiveSprite;
        public QuickslotsPanel ParentPanel;

        public bool Selected;

        protected override void AnotherSlotDropped(ItemHolderSlotViewController slotViewContr)
        {
            base.AnotherSlotDropped(slotViewContr);

            // If a drop involves the active slot, the selection is cleared and the panel redrawn,
            // so the highlight does not stay on a slot whose item has moved.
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
                var message = baseMessage as ItemHolderSelectedMessage;
                // Only a selection message for this exact holder is forwarded to the panel.
                if (message != null && message.SelectedItemHolder.Equals(this))
                {
                    ParentPanel.OnSlotClicked(message.SelectedItemHolder as QuickSlotViewController);
                }
            }
        }

        public override void UpdateView()
        {
            base.UpdateView();

            // A slot is drawn as unselected whenever the panel has no active slot or the slot is
            // empty, even if Selected was set.
            if (ParentPanel.ActiveSlotView == null || ItemHolder == ItemHolder.ItemHolderNull)
            {
                Selected = false;
            }

            Background.color = !Selected ? UnselectedColor : SelectedColor;
        }

        public override bool CanDrag()
        {
            // Dragging and long taps are allowed only while the panel's selection is locked.
            return ParentPanel.IsSelectionLocked() && base.CanDrag();
        }

        public override bool CanLongTap()
        {
            return ParentPanel.IsSelectionLocked();
        }
    }
}
