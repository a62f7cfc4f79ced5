/*
 * Keeps an ordered list of slots that all belong to this inventory, answers questions about stored
 * amounts and free room, and reshapes the list by growing, shrinking and compacting it. Slots are
 * created empty or from a save model, and GetInventoryBaseSaveModel writes them back in the same
 * order. NotifyChanged replaces holders whose amount has dropped to zero with
 * ItemHolder.ItemHolderNull and then raises OnChange. ExpandInventory and TrimInventory both call
 * it. CompressAndOptimizeInventory chains Defragmentation, padding the slot count to whole rows,
 * and cutting off whole free rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.UI._2D.Inventory;
using UnityEngine;

namespace Assets.Scripts.Controllers.InventoryData
{
    public class Inventory
    {
        /// <summary>
        /// Raised by NotifyChanged, after emptied holders have been cleared.
        /// </summary>
        public Action OnChange;

        private List<InventorySlot> _slots = new List<InventorySlot>();
        private bool _needAutowearout = true;

        /// <summary>
        /// Defaults to one slot. A count of zero or less gives an inventory with no slots.
        /// </summary>
        public Inventory(int slotsAmount = 1)
        {
            for (int i = 0; i < slotsAmount; i++)
                _slots.Add(new InventorySlot(this));
        }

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
            var slot = GetInventorySlotAtIndex(index);
            if (slot != null)
                return slot.PlacedItem;
            return null;
        }

        /// <summary>
        /// Indexes at or beyond the slot count give null instead of an exception.
        /// </summary>
        public InventorySlot GetInventorySlotAtIndex(int index)
        {
            if (index < _slots.Count)
                return _slots[index];
            return null;
        }

        /// <summary>
        /// Adds up amounts over every slot whose item lists the given name among its names, so
        /// stacks split over several slots are summed.
        /// </summary>
        public int GetAmountResourceByName(string name)
        {
            int amount = 0;
            foreach (var slot in _slots)
            {
                if (slot.PlacedItem.Item.Names.Contains(name))
                    amount += slot.PlacedItem.Amount;
            }

            return amount;
        }

        /// <summary>
        /// Matches by ItemBase.Equals rather than by name.
        /// </summary>
        public int GetAmountResource(ItemBase item)
        {
            int amount = 0;
            foreach (var slot in _slots)
            {
                if (slot.PlacedItem.Item.Equals(item))
                    amount += slot.PlacedItem.Amount;
            }

            return amount;
        }

        public int GetFreeSlotsAmount()
        {
            int amount = 0;
            foreach (var slot in _slots)
            {
                if (slot.IsFree())
                    amount++;
            }

            return amount;
        }

        /// <summary>
        /// Returns the first single holder that has the name and at least the amount. It does not
        /// combine slots, so two stacks of 3 give null for a request of 5.
        /// </summary>
        public ItemHolder GetItemHolderByItemName(string itemName, int amount = 1)
        {
            foreach (var inventorySlot in _slots)
            {
                if (inventorySlot.PlacedItem.Item.Names.Contains(itemName) && inventorySlot.PlacedItem.Amount >= amount)
                    return inventorySlot.PlacedItem;
            }
            return null;
        }

        /// <summary>
        /// Ceiling division by the slot capacity. For example, 25 items with MaxInSlot 10 give f =
        /// 5, then (25 − 5) / 10 = 2, plus 1 for the remainder, so 3 slots.
        /// </summary>
        public static int GetEmptySlotsAmountToPlaceItems(ItemBase item, int itemAmount)
        {
            int f = itemAmount % item.BaseProperties.MaxInSlot;
            int holderAmount = (itemAmount - f) / item.BaseProperties.MaxInSlot;
            if (f > 0) holderAmount++;
            return holderAmount;
        }

        /// <summary>
        /// Adds up the free capacity of holders that already contain the same item and stops as
        /// soon as it covers the amount. The result can therefore go past the amount: needing 5
        /// with holders that have 3 and 4 free returns 7.
        /// </summary>
        public int AmountCanBePlacedInExistingItemHolders(ItemBase item, int amount)
        {
            int placedInHolders = 0;
            foreach (var slot in _slots)
            {
                if (slot.PlacedItem.Item.Equals(item))
                {
                    placedInHolders += slot.PlacedItem.GetFreeItemCapacity(item);
                    if (placedInHolders >= amount)
                        return placedInHolders;
                }
            }
            return placedInHolders;
        }

        public bool CanBeAddedItem(string itemName, int amount)
        {
            return CanBeAddedItem(FactoryManager.ItemBasePool.GetItem(itemName), amount);
        }

        /// <summary>
        /// Stackable items first fill existing holders, and only the rest needs empty slots. For
        /// example, 25 items with 7 free in existing holders and MaxInSlot 10 leave 18, which needs
        /// 2 free slots. Non-stackable items are measured on the whole amount.
        /// </summary>
        public bool CanBeAddedItem(ItemBase item, int amount)
        {
            if (item.BaseProperties.IsStackable)
            {
                var placedInHolders = AmountCanBePlacedInExistingItemHolders(item, amount);
                // если не закрыло все, то проверим остальные, получиться сколько?
                if (placedInHolders < amount)
                {
                    int emptyHoldersRequired = GetEmptySlotsAmountToPlaceItems(item, amount - placedInHolders);

                    if (emptyHoldersRequired > GetFreeSlotsAmount())
                        return false;
                }
            }
            else
            {
                var emptyHoldersRequired = GetEmptySlotsAmountToPlaceItems(item, amount);
                if (emptyHoldersRequired > GetFreeSlotsAmount())
                {
                    return false;
                }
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

        /// <summary>
        /// Slots are saved in list order, which the save-model constructor rebuilds one to one.
        /// </summary>
        public InventorySaveModel GetInventoryBaseSaveModel()
        {
            InventorySaveModel inventorySaveModel = new InventorySaveModel();
            foreach (var inventorySlot in _slots)
                inventorySaveModel.Slots.Add(inventorySlot.GetModel());
            return inventorySaveModel;
        }

        public InventorySlot GetFirstFreeSlot()
        {
            foreach (var inventorySlot in _slots)
            {
                if (inventorySlot.IsFree())
                    return inventorySlot;
            }
            return null;
        }

        /// <summary>
        /// Code that lowers a holder's Amount should call this, so slots at zero are released
        /// before listeners run.
        /// </summary>
        public void NotifyChanged()
        {
            foreach (var inventorySlot in _slots)
            {
                if (inventorySlot.PlacedItem.Amount == 0 && inventorySlot.PlacedItem != ItemHolder.ItemHolderNull)
                    inventorySlot.SetItem(ItemHolder.ItemHolderNull);
            }

            if (OnChange != null)
                OnChange();
        }

        /// <summary>
        /// Adds newSize − count empty slots at the end. If newSize is not larger, nothing is added,
        /// but OnChange still fires.
        /// </summary>
        public void ExpandInventory(int newSize)
        {
            for (int i = newSize - _slots.Count; i > 0; i--)
            {
                _slots.Add(new InventorySlot(this));
            }

            NotifyChanged();
        }

        /// <summary>
        /// Defragmenting first moves contents to the front, so removing slots from the tail drops
        /// only empty ones. Without it, items in the tail slots are discarded. A newSize at or
        /// above the count removes nothing.
        /// </summary>
        public void TrimInventory(int newSize, bool needDefragmentation = true)
        {
            int amountToRemove = _slots.Count - newSize;

            if (needDefragmentation && amountToRemove > 0)
                Defragmentation();

            for (int i = amountToRemove; i > 0; i--)
            {
                _slots.RemoveAt(_slots.Count - 1);
            }
            
            NotifyChanged();
        }

        /// <summary>
        /// For each occupied slot i, earlier slots are scanned in order. The first empty earlier
        /// slot takes the whole holder; before that, each earlier holder is topped up by whatever
        /// GetFreeItemCapacity allows for slot i's item. For example, with [A×3, empty, A×5] and a
        /// capacity of 10, slot 0 absorbs all 5 and slot 2 is cleared. Afterwards the occupied
        /// slots form a prefix. This method does not call NotifyChanged.
        /// </summary>
        public void Defragmentation()
        {
            for (int i = 0; i < MaxSlotsAmount; i++)
            {
                var slotA = _slots[i];
                if (slotA.IsFree())
                    continue;

                for (int j = 0; j < i; j++)
                {
                    var slotB = _slots[j];
                    if (slotB.IsFree())
                    {
                        slotB.SetItem(slotA.PlacedItem);
                        slotA.SetItem(ItemHolder.ItemHolderNull);
                        break;
                    }

                    int freeCapacityOnSlotB = slotB.PlacedItem.GetFreeItemCapacity(slotA.PlacedItem.Item);
                    if (freeCapacityOnSlotB > 0)
                    {
                        freeCapacityOnSlotB = Mathf.Min(slotA.PlacedItem.Amount, freeCapacityOnSlotB);
                        slotB.PlacedItem.Amount += freeCapacityOnSlotB;
                        slotA.PlacedItem.Amount -= freeCapacityOnSlotB;

                        if (slotA.PlacedItem.Amount <= 0)
                        {
                            slotA.SetItem(ItemHolder.ItemHolderNull);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A row length of zero or less changes nothing. For example, with 13 slots and 5 per row,
        /// the remainder 3 pads the inventory to 13 + 5 − 3 = 15. With 8 free slots, one whole free
        /// row is counted, (8 − 3) / 5 = 1, so the count is trimmed to max(minSlotAmount, 10). The
        /// trim skips defragmentation because the empty slots are already at the end. OnChange can
        /// fire zero, one or two times.
        /// </summary>
        public void CompressAndOptimizeInventory(int oneLineSlotsCount, int minSlotAmount)
        {
            if (oneLineSlotsCount <= 0)
                return;
            Defragmentation();

            //expand
            var otherPartLineAmount = MaxSlotsAmount % oneLineSlotsCount;
            if (otherPartLineAmount > 0)
            {
                int slotsNeeded = (MaxSlotsAmount) + oneLineSlotsCount - otherPartLineAmount;
                ExpandInventory(slotsNeeded);
            }

            //trim
            var freeSlotsAmount = GetFreeSlotsAmount();
            if (freeSlotsAmount >= oneLineSlotsCount)
            {
                var extraLinesAmount = (int) ((freeSlotsAmount - (freeSlotsAmount%oneLineSlotsCount))/oneLineSlotsCount);

                TrimInventory(Mathf.Max(minSlotAmount, (MaxSlotsAmount - extraLinesAmount*oneLineSlotsCount)), false);
            }
        }
    }
}
