/*
 * An inventory-backed slot view that adds two behaviours to the base slot: automatic wear-out of
 * the placed item whenever the view is redrawn, and a split of drop handling by inventory. When a
 * slot from the same inventory is dropped here, its contents are swapped or stacked at once. Any
 * other slot goes through the base class's cross-inventory move, which may open an amount dialog.
 * Both SetInventorySlot overloads store the inventory slot here and pass it to the base, so each
 * redraw and drop sees the same slot.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.FactoryManager;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class InventorySlotViewController : ItemHolderSlotViewController
    {
        /// <summary>
        /// Typed copy of the slot also held in the base's ItemHolderSlot, kept so
        /// AnotherSlotDropped can compare BaseInventory with the dropped slot's.
        /// </summary>
        protected InventorySlot _inventorySlot;

        public virtual void SetInventorySlot(InventorySlot inventorySlot)
        {
            _inventorySlot = inventorySlot;
            SetItemHolderSlot(inventorySlot);
        }

        public override void UpdateView()
        {
            // Because of short-circuit order, UpdateConditionByTimeDiff runs only on occupied
            // slots whose NeedAutoWearout is true.
            if (this.ItemHolder != ItemHolder.ItemHolderNull)
            {
                var invSlot = ItemHolderSlot as InventorySlot;
                if (invSlot != null && invSlot.NeedAutoWearout() && ItemHolder.UpdateConditionByTimeDiff())
                {
                    if (!string.IsNullOrEmpty(ItemHolder.Item.ConditionProperties.WearoutResultItemName))
                    {
                        // Assigning ItemHolder goes through the base setter, which calls
                        // SetItem(value, true) on the slot; base.UpdateView below then draws the
                        // replacement item.
                        ItemHolder = ItemHolderFactory.GetItem(ItemHolder.Item.ConditionProperties.WearoutResultItemName);
                    }
                }
            }
            base.UpdateView();
        }

        /// <summary>
        /// This override does not call base.AnotherSlotDropped, so the base's slot-requirement
        /// check is not applied on either path here.
        /// </summary>
        protected override void AnotherSlotDropped(ItemHolderSlotViewController slotViewContr)
        {
            if (slotViewContr.ItemHolderSlot is InventorySlot)
            {
                var invSlotViewContr = slotViewContr.ItemHolderSlot as InventorySlot;
                if (invSlotViewContr.BaseInventory == _inventorySlot.BaseInventory)
                {
                    MoveInsideInventory(slotViewContr);
                    return;
                }
            }

            MoveFromAnotherInventory(slotViewContr);
        }

        /// <summary>
        /// Both views are redrawn because the swap or stack can change the contents of both slots.
        /// </summary>
        protected void MoveInsideInventory(ItemHolderSlotViewController slotViewContr)
        {
            InventoryController.SwapOrStackSlots(slotViewContr.ItemHolderSlot, ItemHolderSlot);
            UpdateView();
            slotViewContr.UpdateView();
        }

        /// <summary>
        /// Overload for requirement-restricted slots; the requirement fields are set before
        /// SetItemHolderSlot so they are in place when the slot is attached.
        /// </summary>
        public void SetInventorySlot(InventorySlot inventorySlot, string slotRequirementType, SlotRequirementTemplate requirement)
        {
            _inventorySlot = inventorySlot;
            SlotRequirementType = slotRequirementType;
            _slotRequirement = requirement;
            SetItemHolderSlot(inventorySlot);
        }
    }
}
