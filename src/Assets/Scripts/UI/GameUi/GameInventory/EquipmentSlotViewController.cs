/*
 * Inventory slot that holds only clothing for one wear point. Both the ItemHolder setter and drops
 * from other slots check that the item's wear point matches WearPoint. Reads and writes go
 * straight to the underlying inventory slot.
 */
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class EquipmentSlotViewController : InventorySlotViewController
    {
        public WearPoint WearPoint;

        /// <summary>
        /// Setting null clears the slot. A non-null item is accepted only if its clothing
        /// properties are initialized and its wear point equals WearPoint; otherwise the slot keeps
        /// its current item.
        /// </summary>
        public override ItemHolder ItemHolder
        {
            get { return GetCurrentItem(); }
            set
            {
                if (value != null)
                {
                    if (value.Item.ClothingProperties.Initialized && value.Item.ClothingProperties.WearPointType == WearPoint)
                    {
                        SetCurrentItem(value);
                    }
                }
                else
                {
                    SetCurrentItem(ItemHolder.ItemHolderNull);
                }
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Runs after base.OnInitialize, so any value the base assigns there is replaced by 90.
            _startImageHeight = 90;
        }

        public ItemHolder GetCurrentItem()
        {
            return _inventorySlot.PlacedItem;
        }

        public void SetCurrentItem(ItemHolder itemHolder)
        {
            _inventorySlot.SetItem(itemHolder, true);
        }

        protected override void AnotherSlotDropped(ItemHolderSlotViewController slotViewContr)
        {
            // Drops of items for another wear point are ignored; unlike the setter, this check
            // does not look at Initialized.
            if (slotViewContr.ItemHolder.Item.ClothingProperties.WearPointType == WearPoint)
            {
                base.AnotherSlotDropped(slotViewContr);
            }
        }
    }
}
