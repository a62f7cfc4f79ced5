/*
 * Keeps the player's items in the base class's Slots, five quick slots and four equipment slots,
 * and answers counting, lookup, space and removal queries over them. The counting, lookup, space
 * and removal methods walk Slots first and QuickSlots second and skip null entries; equipment
 * slots never take part. They match items by exact runtime type, by category, or by whether a name
 * appears in the item's Names list. IsEnoughPlaceForItems changes nothing and relies on
 * AmountCanBePlacedInExistingItemHolders for partial stacks, while RemoveAmountResource changes
 * the lists and clears emptied entries. GetModel takes a snapshot of all three groups for saving
 * and keeps nulls so slot positions survive.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;

namespace Assets.Scripts.Controllers
{
    public class Inventory : InventoryBase
    {
        public enum ItemType
        {
            Rock,
            Wood,
            PureWater,
            MetalHatchet
        }

        /// <summary>
        /// Equipment slots use ids 0 to 3 in the order hat, vest, pants, boots; the two methods
        /// below and GetModel address them this way.
        /// </summary>
        public ItemHolder HatSlot;
        public ItemHolder VestSlot;
        public ItemHolder PantsSlot;
        public ItemHolder BootsSlot;

        /// <summary>
        /// The five quick slots start empty as nulls; the list length sets how many quick slots
        /// exist and how many quick-slot entries GetModel writes.
        /// </summary>
        public List<ItemHolder> QuickSlots = new List<ItemHolder>()
        {
            null, null, null, null, null
        };

        public override void Init()
        {
            // The main slot limit is assigned before the base initialization is called.
            MaxSlotsAmount = 20;
            base.Init();
        }

        /// <summary>
        /// Ids outside 0 to 3 are ignored, and passing null empties the slot.
        /// </summary>
        public void SetEquipmentSlotItem(int slotId, ItemHolder itemHolder)
        {
            if (slotId == 0)
                HatSlot = itemHolder;
            if (slotId == 1)
                VestSlot = itemHolder;
            if (slotId == 2)
                PantsSlot = itemHolder;
            if (slotId == 3)
                BootsSlot = itemHolder;
        }

        /// <summary>
        /// Returns null both for an empty slot and for an id outside 0 to 3.
        /// </summary>
        public ItemHolder GetEquipmentSlotItem(int slotId)
        {
            if (slotId == 0)
                return HatSlot;
            if (slotId == 1)
                return VestSlot;
            if (slotId == 2)
                return PantsSlot;
            if (slotId == 3)
                return BootsSlot;
            return null;
        }

        #region Resources

        /// <summary>
        /// Sums Amount over every holder whose item's runtime type equals type exactly, so items of
        /// a subclass of type are not counted.
        /// </summary>
        public int GetAmountResourceByType(Type type)
        {
            var amount = 0;
            foreach (var itemHolder in Slots)
            {
                if (itemHolder != null && itemHolder.Item.GetType() == type)
                {
                    amount += itemHolder.Amount;
                }
            }
            foreach (var itemHolder in QuickSlots)
            {
                if (itemHolder != null && itemHolder.Item.GetType() == type)
                {
                    amount += itemHolder.Amount;
                }
            }
            return amount;
        }

        /// <summary>
        /// Adds up all stacks that list name among their Names; for example, stacks of 5 and 12
        /// give 17.
        /// </summary>
        public int GetAmountResourceByName(string name)
        {
            var amount = 0;
            foreach (var itemHolder in Slots)
            {
                if (itemHolder != null && itemHolder.Item.Names.Contains(name))
                {
                    amount += itemHolder.Amount;
                }
            }
            foreach (var itemHolder in QuickSlots)
            {
                if (itemHolder != null && itemHolder.Item.Names.Contains(name))
                {
                    amount += itemHolder.Amount;
                }
            }

            return amount;
        }

        /// <summary>
        /// Works like counting by name, but the key is only the first entry of item.Names.
        /// </summary>
        public int GetAmountResource(ItemBase item)
        {
            var amount = 0;
            foreach (var itemHolder in Slots)
            {
                if (itemHolder != null && itemHolder.Item.Names.Contains(item.Names[0]))
                {
                    amount += itemHolder.Amount;
                }
            }
            foreach (var itemHolder in QuickSlots)
            {
                if (itemHolder != null && itemHolder.Item.Names.Contains(item.Names[0]))
                {
                    amount += itemHolder.Amount;
                }
            }

            return amount;
        }

        /// <summary>
        /// Checks, without changing anything, whether every entry of itemsDict fits. It returns
        /// false at the first entry that does not fit, and an empty dictionary gives true.
        /// </summary>
        public bool IsEnoughPlaceForItems(Dictionary<ItemBase, int> itemsDict)
        {
            // Empty slots claimed by earlier entries are remembered across the whole dictionary,
            // so two entries cannot count the same empty slot.
            var usedIndexesInSlots = new List<int>();
            var usedIndexesQuickSlots = new List<int>();
            foreach (var pair in itemsDict)
            {
                var amount = pair.Value;
                if (pair.Key.IsStackable)
                {
                    // Stackable items first top up existing stacks. For example, 25 wood with 7
                    // free in existing stacks leaves 18; with MaxInSlot 10 that takes two empty
                    // slots (18 becomes 8, then -2).
                    amount = pair.Value - AmountCanBePlacedInExistingItemHolders(pair.Key, pair.Value);
                    if (amount > 0)
                    {
                        for (var i = 0; i < Slots.Count; i++)
                        {
                            var itemHolder = Slots[i];
                            // A holder whose Item is null counts as empty, the same as a null
                            // entry.
                            if ((itemHolder == null || itemHolder.Item == null) && !usedIndexesInSlots.Contains(i))
                            {
                                usedIndexesInSlots.Add(i);
                                amount -= pair.Key.MaxInSlot;
                                if (amount <= 0)
                                {
                                    break;
                                }
                            }
                        }
                        
                        // Quick slots are used only for what the main slots could not hold.
                        for (var i = 0; amount > 0 && i < QuickSlots.Count; i++)
                        {
                            var itemHolder = QuickSlots[i];
                            if ((itemHolder == null || itemHolder.Item == null) && !usedIndexesQuickSlots.Contains(i))
                            {
                                usedIndexesQuickSlots.Add(i);
                                amount -= pair.Key.MaxInSlot;
                                if (amount <= 0)
                                {
                                    break;
                                }
                            }
                        }
                        if (amount > 0)
                            return false;
                    }
                    else
                    {
                        // Topping up existing stacks covered the whole amount, so no empty slot is
                        // claimed for this entry.
                        continue;
                    }
                }
                else
                {
                    // Non-stackable items need one empty slot per unit; for example, three
                    // hatchets need three empty slots.
                    for (var i = 0; i < Slots.Count; i++)
                    {
                        var itemHolder = Slots[i];
                        if ((itemHolder == null || itemHolder.Item == null) && !usedIndexesInSlots.Contains(i))
                        {
                            usedIndexesInSlots.Add(i);
                            amount--;
                            if (amount <= 0)
                            {
                                break;
                            }
                        }
                    }
                    
                    for (var i = 0; amount > 0 && i < QuickSlots.Count; i++)
                    {
                        var itemHolder = QuickSlots[i];
                        if ((itemHolder == null || itemHolder.Item == null) && !usedIndexesQuickSlots.Contains(i))
                        {
                            usedIndexesQuickSlots.Add(i);
                            amount--;
                            if (amount <= 0)
                            {
                                break;
                            }
                        }
                    }
                    if (amount > 0)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Works out how much of amount fits into stacks that already hold the item, by subtracting
        /// each matching holder's free capacity until the need is covered.
        /// </summary>
        private int AmountCanBePlacedInExistingItemHolders(ItemBase item, int amount)
        {
            var needAmount = amount;
            foreach (ItemHolder itemHolder in Slots)
            {
                if (itemHolder != null && itemHolder.Item.Names.Contains(item.Names[0]))
                {
                    needAmount -= itemHolder.GetFreeItemCapacity(item);
                    if (needAmount <= 0)
                    {
                        // The result can be larger than amount: asking for 5 when a stack has 8
                        // free leaves needAmount at -3 and returns 8. The caller treats this as a
                        // full fit because it only tests whether the remainder is above zero.
                        return amount - needAmount;
                    }
                }
            }
            
            foreach (ItemHolder itemHolder in QuickSlots)
            {
                if (itemHolder != null && itemHolder.Item.Names.Contains(item.Names[0]))
                {
                    needAmount -= itemHolder.GetFreeItemCapacity(item);
                    if (needAmount <= 0)
                    {
                        return amount - needAmount;
                    }
                }
            }

            return amount - needAmount;
        }

        public void RemoveAmountResourceByName(string itemName, int amount)
        {
            // Resolves the name through ItemBasePool, then removes by that item's first name.
            RemoveAmountResource(ItemBasePool.GetItem(itemName), amount);
        }

        /// <summary>
        /// Drains matching holders in order, main slots then quick slots, and sets each emptied
        /// entry to null. For example, removing 12 from stacks of 5 and 10 clears the first and
        /// leaves 3 in the second. If less than amount is held, everything matching is removed and
        /// the method returns without signalling it.
        /// </summary>
        public void RemoveAmountResource(ItemBase item, int amount)
        {
            for (var i = 0; i < Slots.Count; i++)
            {
                // Also returns at once when the amount asked for is zero or less.
                if (amount <= 0)
                    return;

                var itemHolder = Slots[i];
                if (itemHolder != null && itemHolder.Item.Names.Contains(item.Names[0]))
                {
                    if (itemHolder.Amount >= amount)
                    {
                        itemHolder.Amount -= amount;
                        if (itemHolder.Amount == 0)
                            Slots[i] = null;

                        return;
                    }
                    else
                    {
                        amount -= itemHolder.Amount;
                        Slots[i] = null;
                    }
                }
            }
            for (var i = 0; i < QuickSlots.Count; i++)
            {
                if (amount <= 0)
                    return;

                var itemHolder = QuickSlots[i];
                if (itemHolder != null && itemHolder.Item.Names.Contains(item.Names[0]))
                {
                    if (itemHolder.Amount >= amount)
                    {
                        itemHolder.Amount -= amount;
                        if (itemHolder.Amount == 0)
                            QuickSlots[i] = null;

                        return;
                    }
                    else
                    {
                        amount -= itemHolder.Amount;
                        QuickSlots[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first single holder with at least amount; stacks are not added together, so
        /// stacks of 3 and 4 do not satisfy a request for 5.
        /// </summary>
        public ItemHolder GetItemHolderByItemName(string itemName, int amount = 1)
        {
            foreach (ItemHolder itemHolder in Slots)
            {
                if (itemHolder != null && itemHolder.Item.Names.Contains(itemName) && itemHolder.Amount >= amount)
                {
                    return itemHolder;
                }
            }
            foreach (ItemHolder itemHolder in QuickSlots)
            {
                if (itemHolder != null && itemHolder.Item.Names.Contains(itemName) && itemHolder.Amount >= amount)
                {
                    return itemHolder;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches the exact runtime type and follows the same single-holder rule as the name
        /// lookup.
        /// </summary>
        public ItemHolder GetItemHolder(Type type, int amount = 1)
        {
            foreach (ItemHolder itemHolder in Slots)
            {
                if (itemHolder != null && itemHolder.Item.GetType() == type && itemHolder.Amount >= amount)
                {
                    return itemHolder;
                }
            }
            foreach (ItemHolder itemHolder in QuickSlots)
            {
                if (itemHolder != null && itemHolder.Item.GetType() == type && itemHolder.Amount >= amount)
                {
                    return itemHolder;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Collects every holder of exactly this type that holds at least amount; returns an empty
        /// list, not null, when none match.
        /// </summary>
        public List<ItemHolder> GetItemHoldersByType(Type type, int amount = 1)
        {
            var itemHoldersList = new List<ItemHolder>();
            
            foreach (var itemHolder in Slots)
            {
                if (itemHolder != null && itemHolder.Item.GetType() == type && itemHolder.Amount >= amount)
                {
                    itemHoldersList.Add(itemHolder);
                }
            }
            foreach (var itemHolder in QuickSlots)
            {
                if (itemHolder != null && itemHolder.Item.GetType() == type && itemHolder.Amount >= amount)
                {
                    itemHoldersList.Add(itemHolder);
                }
            }
            return itemHoldersList;
        }

        /// <summary>
        /// Uses the same collection rule as the type version but matches on ItemCategory.
        /// </summary>
        public List<ItemHolder> GetItemHoldersByCategory(ItemCategory category, int amount = 1)
        {
            var itemHoldersList = new List<ItemHolder>();
            
            foreach (ItemHolder itemHolder in Slots)
            {
                if (itemHolder != null && itemHolder.Item.ItemCategory == category && itemHolder.Amount >= amount)
                {
                    itemHoldersList.Add(itemHolder);
                }
            }
            foreach (ItemHolder itemHolder in QuickSlots)
            {
                if (itemHolder != null && itemHolder.Item.ItemCategory == category && itemHolder.Amount >= amount)
                {
                    itemHoldersList.Add(itemHolder);
                }
            }
            return itemHoldersList;
        }

        #endregion


        #region Save Model        

        /// <summary>
        /// Writes one entry per main slot, one per quick slot and four for equipment, storing null
        /// for empty positions so each entry's index matches its slot's index.
        /// </summary>
        public PlayerInventorySaveModel GetModel()
        {
            var saveModel = new PlayerInventorySaveModel();
            for (var i = 0; i < Slots.Count; i++)
            {
                var itemHolder = Slots[i];
                if (itemHolder != null)
                    saveModel.ItemsInSlots.Add(itemHolder.GetModel());
                else
                    saveModel.ItemsInSlots.Add(null);
            }
            for (var i = 0; i < QuickSlots.Count; i++)
            {
                var itemHolder = QuickSlots[i];
                if (itemHolder != null)
                    saveModel.ItemsInQuickSlots.Add(itemHolder.GetModel());
                else
                    saveModel.ItemsInQuickSlots.Add(null);
            }

            // Four matches the equipment ids 0 to 3 that GetEquipmentSlotItem handles, in hat,
            // vest, pants, boots order.
            for (var i = 0; i < 4; i++)
            {
                var itemHolder = GetEquipmentSlotItem(i);
                if (itemHolder != null)
                    saveModel.ItemsInEquipSlots.Add(itemHolder.GetModel());
                else
                    saveModel.ItemsInEquipSlots.Add(null);
            }

            return saveModel;
        }

        #endregion
    }
}
