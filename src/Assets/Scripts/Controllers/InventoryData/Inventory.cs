/*
 * Holds a fixed list of slots that can be resized, each with an ItemHolder. It provides queries
 * for amounts, free slots and capacity, a check for whether items fit, and tools to repack and
 * resize. Capacity checks combine the free room in matching stacks with the number of empty slots
 * the rest would need. NotifyChanged is the single point that replaces empty holders with
 * ItemHolderNull and raises OnChange, and ExpandInventory and TrimInventory both end with it.
 * CompressAndOptimizeInventory defragments first, so the trailing slots it removes are free.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Controllers.World.Base;
using static Models.FactoryManager;
using Models.Items;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.InventoryData
{
    public class Inventory
    {
        public Action OnChange;
        private List<InventorySlot> _slots = new List<InventorySlot>();
        private bool _needAutowearout = true;

        public Inventory(int slotsAmount = 1)
        {
            for (int i = 0; i < slotsAmount; i++)
            {
                _slots.Add(new InventorySlot(this));
            }
        }

        /// <summary>
        /// Slot count and contents come straight from the saved slots, in order.
        /// </summary>
        public Inventory(InventorySaveModel saveModel)
        {
            for (int i = 0; i < saveModel.Slots.Count; i++)
            {
                _slots.Add(new InventorySlot(this, saveModel.Slots[i]));
            }
        }

        public int MaxSlotsAmount { get { return _slots.Count; } }

        public ItemHolder GetItemHolderAtSlotIndex(int index)
        {
            InventorySlot slot = GetInventorySlotAtIndex(index);
            if (slot != null)
                return slot.PlacedItem;
            return null;
        }

        /// <summary>
        /// An index at or past Count returns null instead of throwing.
        /// </summary>
        public InventorySlot GetInventorySlotAtIndex(int index)
        {
            if (index < _slots.Count)
                return _slots[index];
            return null;
        }

        /// <summary>
        /// Sums across all slots whose item lists the name among its Names, so several stacks add
        /// up.
        /// </summary>
        public int GetAmountResourceByName(string name)
        {
            int amount = 0;
            foreach (InventorySlot slot in _slots)
            {
                if (slot.PlacedItem.Item.Names.Contains(name))
                    amount += slot.PlacedItem.Amount;
            }
            return amount;
        }

        public int GetAmountResource(ItemBase item)
        {
            int amount = 0;
            foreach (InventorySlot slot in _slots)
            {
                if (slot.PlacedItem.Item.Equals(item))
                    amount += slot.PlacedItem.Amount;
            }
            return amount;
        }

        public int GetFreeSlotsAmount()
        {
            var freeSlotsAmount = 0;
            foreach (InventorySlot slot in _slots)
            {
                if (slot.IsFree())
                    freeSlotsAmount++;
            }
            return freeSlotsAmount;
        }

        /// <summary>
        /// Returns only the first single slot holding at least the amount; amounts split across
        /// stacks are not combined.
        /// </summary>
        public ItemHolder GetItemHolderByItemName(string itemName, int amount = 1)
        {
            foreach (InventorySlot slot in _slots)
            {
                if (slot.PlacedItem.Item.Names.Contains(itemName) && slot.PlacedItem.Amount >= amount)
                    return slot.PlacedItem;
            }
            return null;
        }

        /// <summary>
        /// Ceiling division by MaxInSlot. With MaxInSlot 20 and 45 items, the remainder is 5, two
        /// full slots are needed, plus one more, giving 3.
        /// </summary>
        public static int GetEmptySlotsAmountToPlaceItems(ItemBase item, int itemAmount)
        {
            int oddAmount = itemAmount % item.BaseProperties.MaxInSlot;
            int emptySlotsAmount = (itemAmount - oddAmount) / item.BaseProperties.MaxInSlot;
            if (oddAmount > 0)
                emptySlotsAmount += 1;
            return emptySlotsAmount;
        }

        /// <summary>
        /// Stops early once the free room found reaches the requested amount, so the result can
        /// exceed the amount but is not a full total.
        /// </summary>
        public int AmountCanBePlacedInExistingItemHolders(ItemBase item, int amount)
        {
            int amountCanBePlaced = 0;
            foreach (InventorySlot slot in _slots)
            {
                if (slot.PlacedItem.Item.Equals(item))
                {
                    amountCanBePlaced += slot.PlacedItem.GetFreeItemCapacity(item);
                    if (amountCanBePlaced >= amount)
                        return amountCanBePlaced;
                }
            }
            return amountCanBePlaced;
        }

        public bool CanBeAddedItem(string itemName, int amount)
        {
            return CanBeAddedItem(ItemBasePool.GetItem(itemName), amount);
        }

        /// <summary>
        /// For stackable items, only the part that does not fit into existing stacks needs empty
        /// slots. For example, 30 items with 12 free in stacks and MaxInSlot 20 need one empty slot
        /// for the remaining 18.
        /// </summary>
        public bool CanBeAddedItem(ItemBase item, int amount)
        {
            if (item.BaseProperties.IsStackable)
            {
                int canBeAddedInExistsItemHolders = AmountCanBePlacedInExistingItemHolders(item, amount);
                if (canBeAddedInExistsItemHolders < amount)
                if (GetEmptySlotsAmountToPlaceItems(item, amount - canBeAddedInExistsItemHolders) >
                    GetFreeSlotsAmount())
                    return false;
            }
            else
            {
                if (GetEmptySlotsAmountToPlaceItems(item, amount) > GetFreeSlotsAmount())
                    return false;
            }
            return true;
        }

        public bool NeedAutoWearout()
        {
            return _needAutowearout;
        }

        public void SetAutoWearout(bool needAutoWearout)
        {
            _needAutowearout = needAutoWearout;
        }

        public InventorySaveModel GetInventoryBaseSaveModel()
        {
            var result = new InventorySaveModel();
            foreach (var inventorySlot in _slots)
            {
                result.Slots.Add(inventorySlot.GetModel());
            }
            return result;
        }

        public InventorySlot GetFirstFreeSlot()
        {
            foreach (InventorySlot slot in _slots)
            {
                if (slot.IsFree())
                    return slot;
            }
            return null;
        }

        /// <summary>
        /// Replaces holders whose amount dropped to 0 with ItemHolderNull before listeners run, so
        /// handlers never see empty non-null holders.
        /// </summary>
        public void NotifyChanged()
        {
            foreach (var slot in _slots)
            {
                if (slot.PlacedItem.Amount == 0 && slot.PlacedItem != ItemHolder.ItemHolderNull)
                {
                    slot.SetItem(ItemHolder.ItemHolderNull);
                }
            }
            
            if(OnChange != null)
                OnChange();
        }

        /// <summary>
        /// A size at or below the current count adds nothing but still raises the change
        /// notification.
        /// </summary>
        public void ExpandInventory(int newSize)
        {
            int differentBetweenNowAndNewSlots = newSize - _slots.Count;
            for (int i = differentBetweenNowAndNewSlots; i > 0; i--)
            {
                _slots.Add(new InventorySlot(this));
            }
            NotifyChanged();
        }

        /// <summary>
        /// Removes slots from the end. Without defragmentation, items in those slots are dropped
        /// along with them.
        /// </summary>
        public void TrimInventory(int newSize, bool needDefragmentation = true)
        {
            int differentBetweenNowAndNewSlots = _slots.Count - newSize;
            if (needDefragmentation && differentBetweenNowAndNewSlots > 0)
                Defragmentation();
            for (int i = differentBetweenNowAndNewSlots; i > 0; i--)
            {
                _slots.RemoveAt(_slots.Count - 1);
            }
            NotifyChanged();
        }

        /// <summary>
        /// For each occupied slot, scans the earlier slots. It moves the whole holder into the
        /// first free slot found, topping up any earlier stacks with room along the way. Occupied
        /// slots end up packed at the front.
        /// </summary>
        public void Defragmentation()
        {
            for (int copyIndex = 0; copyIndex < MaxSlotsAmount; copyIndex++)
            {
                InventorySlot copySlot = _slots[copyIndex];
                if (!copySlot.IsFree())
                {
                    for (int pasteIndex = 0; pasteIndex < copyIndex; pasteIndex++)
                    {
                        InventorySlot pasteSlot = _slots[pasteIndex];
                        if (pasteSlot.IsFree())
                        {
                            pasteSlot.SetItem(copySlot.PlacedItem);
                            copySlot.SetItem(ItemHolder.ItemHolderNull);
                            break;
                        }
                        else
                        {
                            int capacity = pasteSlot.PlacedItem.GetFreeItemCapacity(copySlot.PlacedItem.Item);
                            if (capacity > 0)
                            {
                                capacity = Mathf.Min(copySlot.PlacedItem.Amount, capacity);
                                // Moves at most what the source holds and what the target can
                                // take. For example, a source of 7 and capacity 5 moves 5 and
                                // leaves 2.
                                pasteSlot.PlacedItem.Amount += capacity;
                                copySlot.PlacedItem.Amount -= capacity;
                                if (copySlot.PlacedItem.Amount <= 0)
                                {
                                    copySlot.SetItem(ItemHolder.ItemHolderNull);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rounds the slot count up to whole lines and then removes whole lines of free slots,
        /// never going below minSlotAmount. With 5 slots per line and 12 slots, it expands to 15.
        /// If 8 are then free, one line is cut, leaving max(minSlotAmount, 10).
        /// </summary>
        public void CompressAndOptimizeInventory(int oneLineSlotsCount, int minSlotAmount)
        {
            if (oneLineSlotsCount <= 0)
                return;
            Defragmentation();
            int differenceBetweenMaxSlotsAnOnValueInLines = MaxSlotsAmount % oneLineSlotsCount;
            if (differenceBetweenMaxSlotsAnOnValueInLines > 0)
            {
                int newSlotsCount = MaxSlotsAmount - differenceBetweenMaxSlotsAnOnValueInLines + oneLineSlotsCount;
                ExpandInventory(newSlotsCount);
            }
            int freeSlotsMount = GetFreeSlotsAmount();
            //cut unncessacry lines
            if (freeSlotsMount >= oneLineSlotsCount)
            {
                int linesAmount = (freeSlotsMount - (freeSlotsMount % oneLineSlotsCount)) / oneLineSlotsCount;
                TrimInventory(Mathf.Max(minSlotAmount, MaxSlotsAmount - linesAmount * oneLineSlotsCount), false);
            }
        }
    }
}
