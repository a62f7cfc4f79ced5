/*
 * An inventory slot view that accepts only clothing whose wear point matches this slot's
 * WearPoint, applying the check both to direct assignment and to drops from other slots.
 */
using Controllers.InventoryData;
using Controllers.World.Base;
using Models.Items;

namespace UI.GameUi.GameInventory
{
	public class EquipmentSlotViewController : InventorySlotViewController
	{
		public WearPoint WearPoint;

		public override ItemHolder ItemHolder
		{
			get
			{
				return GetCurrentItem();
			}
			set
			{
				// A non-null item that is not initialized clothing, or that belongs to another
				// wear point, is silently ignored; assigning null clears the slot with
				// ItemHolderNull.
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

		public ItemHolder GetCurrentItem()
		{
			return _inventorySlot.PlacedItem;
		}

		public void SetCurrentItem(ItemHolder itemHolder)
		{
			_inventorySlot.SetItem(itemHolder);
		}

		protected override void AnotherSlotDropped(ItemHolderSlotViewController slotViewContr)
		{
			// A dropped item for a different wear point is refused, and neither slot changes.
			if (slotViewContr.ItemHolder.Item.ClothingProperties.WearPointType == WearPoint)
			{
				base.AnotherSlotDropped(slotViewContr);
			}
		}
	}
}
