/*
 * A slot view bound to one InventorySlot. On each redraw it can replace a worn-out item with its
 * wearout result. A drop from the same inventory is swapped or stacked, and a drop from any other
 * source goes to MoveFromAnotherInventory.
 */
using Controllers.InventoryData;
using Controllers.World.Base;
using Models;

namespace UI.GameUi.GameInventory
{
	public class InventorySlotViewController : ItemHolderSlotViewController
	{
		/// <summary>
		/// Kept beside the base class's holder slot so that this class and its subclasses can reach
		/// the slot's inventory directly.
		/// </summary>
		protected InventorySlot _inventorySlot;

		public virtual void SetInventorySlot(InventorySlot inventorySlot)
		{
			_inventorySlot = inventorySlot;
			SetItemHolderSlot(inventorySlot);
		}

		public override void UpdateView()
		{
			if (ItemHolder != ItemHolder.ItemHolderNull)
			{
				InventorySlot inventorySlot = ItemHolderSlot as InventorySlot;
				// The item is replaced only when all of these hold: the slot needs auto wearout,
				// UpdateConditionByTimeDiff returns true, and the item names a wearout result.
				// Because of short-circuit evaluation, the condition update runs only for
				// auto-wearout slots.
				if (inventorySlot != null && inventorySlot.NeedAutoWearout() && ItemHolder.UpdateConditionByTimeDiff() && !string.IsNullOrEmpty(ItemHolder.Item.ConditionProperties.WearoutResultItemName))
				{
					ItemHolder = FactoryManager.ItemHolderFactory.GetItem(ItemHolder.Item.ConditionProperties.WearoutResultItemName, 1, 1f);
				}
			}
			// The base redraw runs after any replacement, so it shows the new item.
			base.UpdateView();
		}

		protected override void AnotherSlotDropped(ItemHolderSlotViewController slotViewContr)
		{
			if (slotViewContr.ItemHolderSlot is InventorySlot)
			{
				InventorySlot inventorySlot = slotViewContr.ItemHolderSlot as InventorySlot;
				// Only a slot of the same BaseInventory counts as an internal move; slots of other
				// inventories and slots that are not inventory slots take the cross-inventory
				// path.
				if (inventorySlot.BaseInventory == _inventorySlot.BaseInventory)
				{
					MoveInsideInventory(slotViewContr);
					return;
				}
			}
			MoveFromAnotherInventory(slotViewContr);
		}

		protected void MoveInsideInventory(ItemHolderSlotViewController slotViewContr)
		{
			// Both views are redrawn because a swap or stack can change both slots.
			InventoryController.SwapOrStackSlots(slotViewContr.ItemHolderSlot, ItemHolderSlot);
			UpdateView();
			slotViewContr.UpdateView();
		}

		/// <summary>
		/// The requirement type and template are set before binding, so they are already in place
		/// when SetItemHolderSlot runs.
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
