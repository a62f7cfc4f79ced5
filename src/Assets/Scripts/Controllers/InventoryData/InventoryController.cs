/*
 * Static extension methods that add, move, stack and remove item holders in an Inventory's slots.
 * Stackable items fill existing stacks of the same item first (TryStackItem); what is left goes
 * into free slots, split into holders no larger than the item's MaxInSlot (AddItemsPack with
 * CreateItemHolder). Removal by name walks the slots in index order, emptying whole stacks before
 * reducing a partial one. Most mutators call NotifyChanged once at the end. Methods with a notify
 * flag let a caller batch several changes and notify only once.
 */
using Controllers.World.Base;
using Models;
using Models.Items;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.InventoryData
{
    public static class InventoryController
    {
        /// <summary>
        /// Returns how much of the holder could not be placed, or 0. The holder's own Amount is
        /// reduced as it is stacked, so a caller can pass the same holder on to another inventory.
        /// Example with MaxInSlot 10 and an existing stack of 7: adding 5 puts 3 into that stack
        /// and the other 2 into the first free slot as this holder, returning 0.
        /// </summary>
        public static int Add( this Inventory inventory, ItemHolder item)
        {
            if (item == ItemHolder.ItemHolderNull)
                return 0;

            item.Amount = TryStackItem(inventory, item.Item, item.Amount);
            // If no free slot exists, the holder keeps its reduced Amount and that amount is
            // returned.
            if (item.Amount > 0)
            {
                InventorySlot res = inventory.GetFirstFreeSlot();
                if (res != null)
                {
                    // A holder above the slot limit can't go into one slot, so it is split by
                    // AddItemsPack. Its leftover becomes the holder's Amount.
                    if (item.Item != ItemBase.ItemBaseNull && item.Amount > item.Item.BaseProperties.MaxInSlot)
                    {
                        item.Amount = inventory.AddItemsPack(item.Item, item.Amount, false);
                    }
                    else
                    {
                        res.SetItem(item, false);
                        // The holder now lives in the slot, so nothing remains to report.
                        item = ItemHolder.ItemHolderNull;
                    }
                }
            }

            inventory.NotifyChanged();

            return item != ItemHolder.ItemHolderNull ? item.Amount : 0;
        }

        /// <summary>
        /// Overwrites the slot's contents without stacking. An index with no slot is ignored and
        /// sends no notification.
        /// </summary>
        public static void SetAt(this Inventory inventory, ItemHolder item, int index)
        {
            InventorySlot invSlot = inventory.GetInventorySlotAtIndex(index);
            if (invSlot != null)
            {
                invSlot.SetItem(item, false);
                inventory.NotifyChanged();
            }
        }

        /// <summary>
        /// Returns the amount that fit nowhere. Example with MaxInSlot 10, 25 units and no partial
        /// stacks: three free slots receive 10, 10 and 5. Each holder is created here, so no
        /// caller-owned holder is stored.
        /// </summary>
        public static int AddItemsPack(this Inventory inventory, ItemBase item, int amount, bool notify = true)
        {
            amount = TryStackItem(inventory, item, amount);
            if (amount > 0)
            {
                InventorySlot slot;
                do
                {
                    slot = inventory.GetFirstFreeSlot();
                    if (slot != null)
                    {
                        ItemHolder holder = CreateItemHolder(item, ref amount);
                        slot.SetItem(holder, false);
                    }
                } while (amount > 0 && slot != null);
            }

            if (notify)
                inventory.NotifyChanged();

            return amount;
        }

        /// <summary>
        /// Places nothing unless CanBeAddedItem accepts the whole amount. Returns whether it was
        /// placed.
        /// </summary>
        public static bool CreateItem(this Inventory inventory, ItemBase item, int amount = 1)
        {
            if (inventory.CanBeAddedItem(item, amount))
            {
                inventory.Add(FactoryManager.ItemHolderFactory.CreateItemHolder(item, amount, 1f));
                return true;
            }
            return false;
        }

        public static void Remove(this Inventory inventory, int index, bool notify = true)
        {
            InventorySlot invSlot = inventory.GetInventorySlotAtIndex(index);
            if (invSlot != null)
            {
                invSlot.SetItem(ItemHolder.ItemHolderNull, false);
                if (notify)
                    inventory.NotifyChanged();
            }
        }

        /// <summary>
        /// Clears only the first slot whose holder compares equal to the given one.
        /// </summary>
        public static bool Remove(this Inventory inventory, ItemHolder item)
        {
            for (int i = 0; i < inventory.MaxSlotsAmount; i++)
            {
                if (inventory.GetInventorySlotAtIndex(i).PlacedItem == item)
                {
                    inventory.Remove(i, true);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// All or nothing: if the matching total is below amount, nothing is removed and false is
        /// returned. Example: removing 7 from stacks of 4 and 5 empties the first and leaves 2 in
        /// the second.
        /// </summary>
        public static bool RemoveAmountResourceByName(this Inventory inventory, string name, int amount)
        {
            if (inventory.GetAmountResourceByName(name) < amount)
                return false;

            for (int i = 0; i < inventory.MaxSlotsAmount; i++)
            {
                InventorySlot invSlot = inventory.GetInventorySlotAtIndex(i);
                // A slot matches when any of its item's names equals the given name.
                if (invSlot.PlacedItem.Item.Names.Contains(name))
                {
                    if (amount >= invSlot.PlacedItem.Amount)
                    {
                        amount -= invSlot.PlacedItem.Amount;
                        invSlot.SetItem(ItemHolder.ItemHolderNull, false);
                    }
                    else
                    {
                        invSlot.PlacedItem.Amount -= amount;
                        amount = 0;
                    }
                }

                if (amount <= 0)
                    break;
            }

            inventory.NotifyChanged();

            return true;
        }

        /// <summary>
        /// Matches by the item's first name only.
        /// </summary>
        public static int RemoveAmountResourceAndReturnNotRemovedAmount(this Inventory inventory, ItemBase item, int amount)
        {
            return inventory.RemoveAmountResourceAndReturnNotRemovedAmount(item.Names[0], amount);
        }

        /// <summary>
        /// Unlike RemoveAmountResourceByName, nothing is checked first. It removes what it can and
        /// returns the amount still missing.
        /// </summary>
        public static int RemoveAmountResourceAndReturnNotRemovedAmount(this Inventory inventory, string itemName, int amount)
        {
            for (int i = 0; i < inventory.MaxSlotsAmount; i++)
            {
                InventorySlot invSlot = inventory.GetInventorySlotAtIndex(i);
                if (invSlot.PlacedItem.Item.Names.Contains(itemName))
                {
                    if (amount >= invSlot.PlacedItem.Amount)
                    {
                        amount -= invSlot.PlacedItem.Amount;
                        invSlot.SetItem(ItemHolder.ItemHolderNull, false);
                    }
                    else
                    {
                        invSlot.PlacedItem.Amount -= amount;
                        amount = 0;
                    }
                }
            }

            inventory.NotifyChanged();
            return amount;
        }

        public static void Clear(this Inventory inventory)
        {
            for (int i = 0; i < inventory.MaxSlotsAmount; i++)
            {
                InventorySlot invSlot = inventory.GetInventorySlotAtIndex(i);
                invSlot.SetItem(ItemHolder.ItemHolderNull, false);
            }

            inventory.NotifyChanged();
        }

        /// <summary>
        /// Returns the amount left after topping up existing stacks of an equal item, in slot
        /// order. Items that are not stackable, or the null item, are returned unchanged. Example
        /// with MaxInSlot 10: stacks of 9 and 6 plus 6 new units become 10 and 10, returning 1.
        /// </summary>
        private static int TryStackItem(this Inventory inventory, ItemBase item, int amount)
        {
            if (item != ItemBase.ItemBaseNull && item.BaseProperties.IsStackable)
            {
                for (int i = 0; i < inventory.MaxSlotsAmount; i++)
                {
                    InventorySlot invSlot = inventory.GetInventorySlotAtIndex(i);
                    if (invSlot.PlacedItem.Item.Equals(item))
                    {
                        int canBePlaced = invSlot.PlacedItem.Item.BaseProperties.MaxInSlot - invSlot.PlacedItem.Amount;
                        if (canBePlaced > 0)
                        {
                            if (amount <= canBePlaced)
                            {
                                invSlot.PlacedItem.Amount += amount;
                                return 0;
                            }

                            amount = amount - canBePlaced;
                            invSlot.PlacedItem.Amount += canBePlaced;
                        }
                    }
                }
            }

            return amount;
        }

        /// <summary>
        /// Trims or expands the inventory to expectedSize and returns the same instance.
        /// </summary>
        public static Inventory OptimizeInventory(this Inventory inventory, int expectedSize)
        {
            if (inventory.MaxSlotsAmount == expectedSize)
                return inventory;

            if (inventory.MaxSlotsAmount > expectedSize)
                inventory.TrimInventory(expectedSize, true);
            else
              inventory.ExpandInventory(expectedSize);

            return inventory;
        }

        /// <summary>
        /// Moving onto an empty slot transfers the holder. Equal stackable items merge as far as
        /// the target's MaxInSlot allows. Any other pair is swapped.
        /// </summary>
        public static void SwapOrStackSlots(ItemHolderSlot from, ItemHolderSlot to)
        {
            if (from.IsFree())
            {
                // Returns before notifying, so an empty source triggers no change events.
                return;//Nothing to swap
            }

            if (to.IsFree())
            {
                to.SetItem(from.PlacedItem, false);
                from.SetItem(ItemHolder.ItemHolderNull, false);
            }
            else
            {
                if (from.PlacedItem.Item.Equals(to.PlacedItem.Item) && from.PlacedItem.Item.BaseProperties.IsStackable)
                {
                    int amountCanBeAdded = to.PlacedItem.Item.BaseProperties.MaxInSlot -
                                           to.PlacedItem.Amount;
                    // Example with MaxInSlot 10: target 8 and source 5 move 2, leaving the source
                    // with 3. A full target moves 0 and the slots stay as they were.
                    amountCanBeAdded = Mathf.Min(amountCanBeAdded, from.PlacedItem.Amount);
                    to.PlacedItem.Amount += amountCanBeAdded;
                    from.PlacedItem.Amount -= amountCanBeAdded;

                    if (from.PlacedItem.Amount <= 0)
                    {
                        from.SetItem(ItemHolder.ItemHolderNull, false);
                    }
                }
                else
                {
                    ItemHolder tempItem = to.PlacedItem;
                    to.SetItem(from.PlacedItem, false);
                    from.SetItem(tempItem, false);
                }
            }

            from.NotifyOnChange();
            to.NotifyOnChange();
        }

        /// <summary>
        /// Takes at most one slot's worth from amount and lowers the caller's amount by what was
        /// taken. Example: amount 25, MaxInSlot 10 gives a holder of 10 and leaves amount 15.
        /// </summary>
        public static ItemHolder CreateItemHolder(ItemBase item, ref int amount)
        {
            int resultAmount = Mathf.Min(amount, item.BaseProperties.MaxInSlot);
            amount = amount - resultAmount;
            return FactoryManager.ItemHolderFactory.CreateItemHolder(item, resultAmount, 1f);
        }
    }
}
