/*
 * Extension methods on Inventory add, stack, remove and move item holders slot by slot, with
 * ItemHolderSlot and InventorySlot each holding one holder. PlayerInventory combines a bag,
 * equipment and quick-slot inventory on top of them. Adding first tops up existing stacks through
 * TryStackItem and then fills free slots in index order, and removing walks the slots in index
 * order too. Most methods set slots with notify false and raise the inventory's NotifyChanged once
 * at the end. PlayerInventory tries the bag before the quick slots and can drop what is left at
 * the player's carry point.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.StorageManagers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Constructions;
using Assets.Scripts.Models;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Models.SaveModels.Player;
using Assets.Scripts.Tools;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Controllers.InventoryData
{
    public static class InventoryController
    {
        /// <summary>
        /// Returns the amount that could not be placed, and 0 for the null sentinel. ItemHolder is
        /// a reference type here, since slot.PlacedItem.Amount is assigned elsewhere, so the
        /// caller's holder has its Amount rewritten to the leftover.
        /// </summary>
        public static int Add(this Inventory inventory, ItemHolder item)
        {
            if (item == ItemHolder.ItemHolderNull)
            {
                return 0;
            }
            // Example: MaxInSlot 10, one slot holding 7 of the same item, adding 5 gives that slot
            // 10 and item.Amount 2.
            item.Amount = inventory.TryStackItem(item.Item, item.Amount);

            if (item.Amount > 0)
            {
                InventorySlot freeInventorySlot = inventory.GetFirstFreeSlot();
                if (freeInventorySlot != null)
                {
                    if (item.Item != ItemBase.ItemBaseNull && item.Amount > item.Item.BaseProperties.MaxInSlot)
                    {
                        item.Amount = inventory.AddItemsPack(item.Item, item.Amount, false);
                    }
                    else
                    {
                        // The holder object itself goes into the slot. Clearing the local
                        // reference makes the method return 0 instead of the placed amount.
                        freeInventorySlot.SetItem(item, false);
                        item = ItemHolder.ItemHolderNull;
                    }
                }
            }
            inventory.NotifyChanged();
            return item != ItemHolder.ItemHolderNull ? item.Amount : 0;
        }

        /// <summary>
        /// Overwrites whatever the slot held. An index for which no slot is returned does nothing
        /// and sends no notification.
        /// </summary>
        public static void SetAt(this Inventory inventory, ItemHolder item, int index)
        {
            InventorySlot slot = inventory.GetInventorySlotAtIndex(index);
            if (slot != null)
            {
                slot.SetItem(item, false);
                inventory.NotifyChanged();
            }
        }

        /// <summary>
        /// Returns the amount left over. Each pass takes the first free slot, and the earlier one
        /// was just filled, so it gives that slot a new holder of at most MaxInSlot. Example: 25
        /// items, MaxInSlot 10, no stacks, two free slots gives 10 and 10 and returns 5.
        /// </summary>
        public static int AddItemsPack(this Inventory inventory, ItemBase item, int amount, bool notify = true)
        {
            amount = inventory.TryStackItem(item, amount);

            if (amount > 0)
            {
                InventorySlot freeInventorySlot;
                do
                {
                    freeInventorySlot = inventory.GetFirstFreeSlot();
                    if (freeInventorySlot != null)
                    {
                        ItemHolder holder = CreateItemHolder(item, ref amount);
                        freeInventorySlot.SetItem(holder, false);
                    }
                } while (amount > 0 && freeInventorySlot != null);
            }

            if (notify)
                inventory.NotifyChanged();
            return amount;
        }

        /// <summary>
        /// Checks capacity before adding, so a false result leaves the inventory unchanged; the
        /// leftover from Add is ignored.
        /// </summary>
        public static bool CreateItem(this Inventory inventory, ItemBase item, int amount = 1)
        {
            if (inventory.CanBeAddedItem(item, amount))
            {
                inventory.Add(ItemHolderFactory.CreateItemHolder(item, amount));
                return true;
            }
            return false;
        }

        public static void Remove(this Inventory inventory, int index)
        {
            InventorySlot slot = inventory.GetInventorySlotAtIndex(index);
            if (slot != null)
            {
                slot.SetItem(ItemHolder.ItemHolderNull, false);
                inventory.NotifyChanged();
            }
        }

        /// <summary>
        /// Finds the first slot whose holder compares == to the given one and clears only that
        /// slot.
        /// </summary>
        public static bool Remove(this Inventory inventory, ItemHolder item)
        {
            for (int i = 0; i < inventory.MaxSlotsAmount; i++)
            {
                if (inventory.GetInventorySlotAtIndex(i).PlacedItem == item)
                {
                    inventory.Remove(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// All or nothing: if the total held is below the request, it returns false and changes
        /// nothing. Otherwise it drains matching slots in index order, emptying whole slots before
        /// reducing the last one. Example: slots holding 4 and 6, removing 7 clears the first and
        /// leaves 3 in the second.
        /// </summary>
        public static bool RemoveAmountResourceByName(this Inventory inventory, string name, int amount)
        {
            if (inventory.GetAmountResourceByName(name) < amount)
                return false;
            for (int i = 0; i < inventory.MaxSlotsAmount; i++)
            {
                InventorySlot slot = inventory.GetInventorySlotAtIndex(i);
                // Matches any item whose Names list contains the name, so several different items
                // can supply one request.
                if (slot.PlacedItem.Item.Names.Contains(name))
                {
                    if (amount >= slot.PlacedItem.Amount)
                    {
                        amount -= slot.PlacedItem.Amount;
                        slot.SetItem(ItemHolder.ItemHolderNull, false);
                    }
                    else
                    {
                        slot.PlacedItem.Amount -= amount;
                        amount = 0;
                    }
                }
                // Stops as soon as the request is met, so later slots are not touched.
                if (amount <= 0)
                    break;
            }
            inventory.NotifyChanged();
            return true;
        }

        /// <returns>Amount of resource that were not selected</returns>
        public static int RemoveAmountResourceAndReturnNotRemovedAmount(this Inventory inventory, ItemBase item, int amount)
        {
            // Matches by the item's first name only, so any slot whose item lists that name
            // counts.
            return RemoveAmountResourceAndReturnNotRemovedAmount(inventory, item.Names[0], amount);
        }

        /// <returns>Amount of resource that were not selected</returns>
        public static int RemoveAmountResourceAndReturnNotRemovedAmount(this Inventory inventory, string itemName, int amount)
        {
            // There is no upfront check and no early exit; it takes what exists and returns the
            // shortfall. Example: 3 held and 5 asked clears the slot and returns 2. Once amount
            // reaches 0, later matches subtract 0 and stay unchanged.
            for (int i = 0; i < inventory.MaxSlotsAmount; i++)
            {
                InventorySlot slot = inventory.GetInventorySlotAtIndex(i);
                if (slot.PlacedItem.Item.Names.Contains(itemName))
                {
                    if (amount >= slot.PlacedItem.Amount)
                    {
                        amount -= slot.PlacedItem.Amount;
                        slot.SetItem(ItemHolder.ItemHolderNull, false);
                    }
                    else
                    {
                        slot.PlacedItem.Amount -= amount;
                        amount = 0;
                    }
                }
            }
            inventory.NotifyChanged();
            return amount;
        }

        /// <summary>
        /// Empties every slot with notify false, then sends one inventory notification.
        /// </summary>
        public static void Clear(this Inventory inventory)
        {
            for (int i = 0; i < inventory.MaxSlotsAmount; i++)
            {
                InventorySlot slot = inventory.GetInventorySlotAtIndex(i);
                slot.SetItem(ItemHolder.ItemHolderNull, false);
            }
            inventory.NotifyChanged();
        }

        #region Private methods
        /// <summary>
        /// Non-stackable items return the full amount untouched. Stackable ones top up every slot
        /// holding an equal item, in index order, and return what remains.
        /// </summary>
        private static int TryStackItem(this Inventory inventory, ItemBase item, int amount)
        {
            if (item.BaseProperties.IsStackable)
            {
                for (int i = 0; i < inventory.MaxSlotsAmount; i++)
                {
                    InventorySlot slot = inventory.GetInventorySlotAtIndex(i);
                    if (slot.PlacedItem.Item.Equals(item))
                    {
                        // Example: MaxInSlot 10 with 8 held gives room for 2. Full or overfull
                        // slots give 0 or less and are skipped.
                        int toFullStackQuantity = slot.PlacedItem.Item.BaseProperties.MaxInSlot - slot.PlacedItem.Amount;
                        if (toFullStackQuantity > 0)
                        {
                            if (amount <= toFullStackQuantity)
                            {
                                slot.PlacedItem.Amount += amount;
                                return 0;
                            }
                            amount -= toFullStackQuantity;
                            slot.PlacedItem.Amount += toFullStackQuantity;
                        }
                    }
                }
            }
            return amount;
        }
        #endregion

        /// <summary>
        /// Trims or expands the inventory to expectedSize and returns the same instance, unchanged
        /// if the size already matches.
        /// </summary>
        public static Inventory OptimizeInventory(this Inventory inventory, int expectedSize)
        {
            if (inventory.MaxSlotsAmount == expectedSize)
                return inventory;
            if (inventory.MaxSlotsAmount > expectedSize)
            {
                inventory.TrimInventory(expectedSize, true);
            }
            else
            {
                inventory.ExpandInventory(expectedSize);
            }
            return inventory;
        }

        /// <summary>
        /// An empty source does nothing and sends no notification. Otherwise there are three cases:
        /// move into an empty target, merge into the same stackable item up to the target's
        /// MaxInSlot, or swap the two holders.
        /// </summary>
        public static void SwapOrStackSlots(ItemHolderSlot from, ItemHolderSlot to)
        {
            if (from.IsFree() == false)
            {
                if (to.IsFree())
                {
                    to.SetItem(from.PlacedItem, false);
                    from.SetItem(ItemHolder.ItemHolderNull, false);
                }
                else if (from.PlacedItem.Item.Equals(to.PlacedItem.Item) && from.PlacedItem.Item.BaseProperties.IsStackable)
                {
                    // Example: the target holds 8 of MaxInSlot 10 and the source holds 5, so 2
                    // move and the source keeps 3.
                    int amount = to.PlacedItem.Item.BaseProperties.MaxInSlot - to.PlacedItem.Amount;
                    amount = Mathf.Min(amount, from.PlacedItem.Amount);
                    to.PlacedItem.Amount += amount;
                    from.PlacedItem.Amount -= amount;
                    if (from.PlacedItem.Amount <= 0)
                        from.SetItem(ItemHolder.ItemHolderNull, false);
                }
                else
                {
                    ItemHolder tempHolder = to.PlacedItem;
                    to.SetItem(from.PlacedItem, false);
                    from.SetItem(tempHolder, false);
                }
                // For an InventorySlot these calls reach the owning inventory; for a plain
                // ItemHolderSlot they raise OnItemChange.
                from.NotifyOnChange();
                to.NotifyOnChange();
            }
        }

        /// <summary>
        /// Splits off at most one slot's worth and lowers the caller's amount by it. Example:
        /// amount 25 with MaxInSlot 10 gives a holder of 10 and leaves amount 15.
        /// </summary>
        public static ItemHolder CreateItemHolder(ItemBase item, ref int amount)
        {
            int placingAmount = Mathf.Min(amount, item.BaseProperties.MaxInSlot);
            amount = amount - placingAmount;
            ItemHolder holder = ItemHolderFactory.CreateItemHolder(item, placingAmount);
            return holder;
        }
    }

    /// <summary>
    /// A slot tied to its owning inventory. It forwards change notifications to that inventory and
    /// asks it about auto wearout.
    /// </summary>
    public class InventorySlot : ItemHolderSlot
    {
        public Inventory BaseInventory { get; protected set; }

        public bool NeedAutoWearout()
        {
            return BaseInventory.NeedAutoWearout();
        }

        public InventorySlot(Inventory baseInventory, InventorySlotSaveModel saveModel = null) : base(saveModel)
        {
            BaseInventory = baseInventory;
        }

        /// <summary>
        /// Does not call the base method, so OnItemChange subscribers on an InventorySlot are not
        /// raised through this path.
        /// </summary>
        public override void NotifyOnChange()
        {
            BaseInventory.NotifyChanged();
        }
    }

    /// <summary>
    /// An empty slot holds the ItemHolderNull sentinel rather than null; IsFree and the callers
    /// above depend on that.
    /// </summary>
    public class ItemHolderSlot
    {
        public ItemHolder PlacedItem { get; private set; }

        /// <summary>
        /// With no save model, or one without a placed item, the slot starts empty.
        /// </summary>
        public ItemHolderSlot(InventorySlotSaveModel saveModel = null)
        {
            if (saveModel != null && saveModel.PlacedItemSaveModel != null)
            {
                PlacedItem = ItemHolderFactory.GetItem(saveModel.PlacedItemSaveModel);
            }
            else
            {
                PlacedItem = ItemHolder.ItemHolderNull;
            }
        }

        public InventorySlotSaveModel GetModel()
        {
            InventorySlotSaveModel saveModel = new InventorySlotSaveModel();
            saveModel.PlacedItemSaveModel = PlacedItem.GetModel();
            return saveModel;
        }

        public Action OnItemChange;

        /// <summary>
        /// The default is to notify, but every caller in this code passes false and notifies at
        /// inventory level.
        /// </summary>
        public virtual void SetItem(ItemHolder holder, bool notify = true)
        {
            PlacedItem = holder;
            if (notify)
            {
                NotifyOnChange();
            }
        }

        public bool IsFree()
        {
            return PlacedItem == ItemHolder.ItemHolderNull;
        }

        public virtual void NotifyOnChange()
        {
            if (OnItemChange != null)
                OnItemChange();
        }

        /// <summary>
        /// Returns false and changes nothing when the slot is empty or holds fewer than count.
        /// Example: 5 held, removing 5 leaves 0 and empties the slot.
        /// </summary>
        public bool RemoveItems(int count, bool notify = true)
        {
            if (IsFree() == false && PlacedItem.Amount >= count)
            {
                PlacedItem.Amount -= count;
                if (PlacedItem.Amount <= 0)
                {
                    PlacedItem = ItemHolder.ItemHolderNull;
                }
                if (notify)
                    NotifyOnChange();
                return true;
            }
            return false;
        }

        public bool RemoveItems(string itemName, int count, bool notify = true)
        {
            // The name is checked first, so a mismatch leaves the slot untouched.
            if (IsFree() == false && PlacedItem.Item.Names.Contains(itemName) && RemoveItems(count, notify))
                return true;
            return false;
        }
    }

    /// <summary>
    /// The three inventories are null until InitializeDefault or RestoreFromModel runs, so one of
    /// them must be called before any other member.
    /// </summary>
    public class PlayerInventory
    {
        public Inventory BagInventory;
        public Inventory EquipmentInventory;
        public Inventory QuickSlots;


        public const int BAG_SLOTS_AMOUNT = 20;
        public const int EQUIPMENT_SLOTS_AMOUNT = 4;
        public const int QUICK_SLOTS_AMOUNT = 5;

        /// <summary>
        /// Creates empty inventories of the constant sizes, puts two starting items into the quick
        /// slots, and sends the food through AddItem, which tries the bag first.
        /// </summary>
        public void InitializeDefault()
        {
            BagInventory = new Inventory(BAG_SLOTS_AMOUNT);
            EquipmentInventory = new Inventory(EQUIPMENT_SLOTS_AMOUNT);
            QuickSlots = new Inventory(QUICK_SLOTS_AMOUNT);

            QuickSlots.Add(ItemHolderFactory.GetItem("knife", 1));
            QuickSlots.Add(ItemHolderFactory.GetItem("water_bottle", 5));

            AddItem(ItemHolderFactory.GetItem("canned_food_fish", 4));
        }

        /// <summary>
        /// Slot counts come from the save models, not from the constants.
        /// </summary>
        public void RestoreFromModel(PlayerInventorySaveModel playerInventorySaveModel)
        {
            BagInventory = new Inventory(playerInventorySaveModel.BagInventorySaveModel);
            QuickSlots = new Inventory(playerInventorySaveModel.QuickSlotsInventorySaveModel);
            EquipmentInventory = new Inventory(playerInventorySaveModel.EquipmentInventorySaveModel);
        }

        /// <summary>
        /// Counts equipment as well, although the add methods here never place anything there.
        /// </summary>
        public int GetAmountResourceByName(string name)
        {
            int result = 0;
            result += BagInventory.GetAmountResourceByName(name);
            result += EquipmentInventory.GetAmountResourceByName(name);
            result += QuickSlots.GetAmountResourceByName(name);
            return result;
        }

        public int GetAmountResource(ItemBase item)
        {
            int result = 0;
            result += BagInventory.GetAmountResource(item);
            result += EquipmentInventory.GetAmountResource(item);
            result += QuickSlots.GetAmountResource(item);
            return result;
        }

        /// <summary>
        /// Every entry must be met, multiplied by packsAmount, and an empty pack returns true.
        /// Example: {"wood": 2} with 3 packs needs 6 wood.
        /// </summary>
        public bool ContainsItemPack(Dictionary<string, int> itemPack, int packsAmount = 1)
        {
            foreach (KeyValuePair<string, int> itemStack in itemPack)
            {
                int amount = GetAmountResourceByName(itemStack.Key);
                if (amount < itemStack.Value * packsAmount)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The holder is never split between inventories. It goes whole into the bag if
        /// CanBeAddedItem allows, otherwise whole into the quick slots, otherwise false.
        /// </summary>
        public bool AddItem(ItemHolder itemHolder)
        {
            if (itemHolder == ItemHolder.ItemHolderNull)
            {
                return false;
            }
            if (BagInventory.CanBeAddedItem(itemHolder.Item, itemHolder.Amount))
            {
                BagInventory.Add(itemHolder);
                return true;
            }
            else if (QuickSlots.CanBeAddedItem(itemHolder.Item, itemHolder.Amount))
            {
                QuickSlots.Add(itemHolder);
                return true;
            }

            return false;
        }

        public bool AddItem(string itemName, int amount)
        {
            return AddItem(ItemHolderFactory.GetItem(itemName, amount));
        }

        /// <summary>
        /// Each entry is multiplied by packsAmount and added in turn, and what fits nowhere is
        /// dropped at the player.
        /// </summary>
        public void AddItemPackOrDropToTheGround(Dictionary<string, int> items, int packsAmount = 1)
        {
            foreach (KeyValuePair<string, int> itemStack in items)
            {
                AddItemPackOrDropToTheGround(itemStack.Key, itemStack.Value * packsAmount, false);
            }
            BagInventory.NotifyChanged();
            QuickSlots.NotifyChanged();
        }

        public void AddItemPackOrDropToTheGround(string itemName, int amount, bool notify = true)
        {
            AddItemPackOrDropToTheGround(ItemBasePool.GetItem(itemName), amount, true);
        }

        /// <summary>
        /// Fills the bag, then the quick slots, then drops the remainder; a remainder of 0 returns
        /// early inside DropItemToTheGround.
        /// </summary>
        public void AddItemPackOrDropToTheGround(ItemBase itemBase, int amount, bool notify = true)
        {
            int restAmount = AddItemPack(itemBase, amount, notify);
            DropItemToTheGround(itemBase, restAmount);
        }

        public void AddItemOrDropToTheGround(ItemHolder holder)
        {
            // Depends on Add rewriting holder.Amount to its leftover. The quick slots only get the
            // bag's leftover, and the drop only gets what both left. Example: 15 items where the
            // bag takes 10 leaves 5 for the quick slots.
            if (BagInventory.Add(holder) > 0 && QuickSlots.Add(holder) > 0)
            {
                DropItemToTheGround(holder);
            }
        }

        /// <summary>
        /// Does nothing for the sentinel or a zero amount. Otherwise it shows the drop text with a
        /// negative amount and spawns the holder in the world at the player's carry point.
        /// </summary>
        public void DropItemToTheGround(ItemHolder holder)
        {
            if (holder == ItemHolder.ItemHolderNull || holder.Amount == 0)
                return;
            LevelManager levelManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager;
            levelManager.Player.PlayerUiController.ShowItemDroppedText(holder.Item.BaseProperties.Icon, "-" + holder.Amount,
                 Localization.Get(holder.Item.BaseProperties.LocalizedName));
            levelManager.ItemCreationManager.WorldItemObjectCreator.DropOnGround(holder, levelManager.Player.WorldInteractionController.CarryObjectPoint.transform.position);
        }

        public void DropItemToTheGround(ItemBase itemBase, int amount)
        {
            if (amount <= 0)
                return;
            LevelManager levelManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager;
            levelManager.Player.PlayerUiController.ShowItemDroppedText(itemBase.BaseProperties.Icon, "-" + amount,
                 Localization.Get(itemBase.BaseProperties.LocalizedName));
            levelManager.ItemCreationManager.WorldItemObjectCreator.DropOnGround(itemBase, amount, levelManager.Player.WorldInteractionController.CarryObjectPoint.transform.position);
        }

        /// <summary>
        /// Returns the amount that fit in neither the bag nor the quick slots.
        /// </summary>
        public int AddItemPack(ItemBase itemBase, int amount, bool notify = true)
        {
            int restAmount = BagInventory.AddItemsPack(itemBase, amount, notify);
            if (restAmount > 0)
                restAmount = QuickSlots.AddItemsPack(itemBase, restAmount, notify);
            return restAmount;
        }

        /// <summary>
        /// Checks the whole dictionary first, so either every entry is added or nothing is. The
        /// quick-slot leftover is not checked because the check passed.
        /// </summary>
        public bool AddItemsPack(Dictionary<ItemBase, int> itemsDict, bool notify = true)
        {
            if (IsEnoughPlaceForItems(itemsDict))
            {
                foreach (KeyValuePair<ItemBase, int> dictItem in itemsDict)
                {
                    int restAmount = BagInventory.AddItemsPack(dictItem.Key, dictItem.Value, notify);
                    if (restAmount > 0)
                        QuickSlots.AddItemsPack(dictItem.Key, restAmount, notify);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Pools the free slots of the bag and the quick slots. Each entry first uses what existing
        /// stacks can absorb and then subtracts the empty slots it needs, failing as soon as the
        /// pool goes negative. Absorption is estimated per entry against the current contents.
        /// </summary>
        public bool IsEnoughPlaceForItems(Dictionary<ItemBase, int> itemsDict)
        {
            int freeSlotsCounter = BagInventory.GetFreeSlotsAmount();
            freeSlotsCounter += QuickSlots.GetFreeSlotsAmount();

            foreach (KeyValuePair<ItemBase, int> dictItem in itemsDict)
            {
                int resultAmount = dictItem.Value;
                if (dictItem.Key.BaseProperties.IsStackable)
                {
                    resultAmount -= AmountCanBePlacedInExistingItemHolders(dictItem.Key, dictItem.Value);
                    if (resultAmount > 0)
                    {
                        int requiredSlotsAmount = Inventory.GetEmptySlotsAmountToPlaceItems(dictItem.Key, resultAmount);
                        freeSlotsCounter -= requiredSlotsAmount;
                        if (freeSlotsCounter < 0)
                            return false;
                    }
                }
                else
                {
                    int requiredSlotsAmount = Inventory.GetEmptySlotsAmountToPlaceItems(dictItem.Key, resultAmount);
                    freeSlotsCounter -= requiredSlotsAmount;
                    if (freeSlotsCounter < 0)
                        return false;
                }
            }
            return freeSlotsCounter >= 0;
        }

        public bool IsEnoughPlaceForItem(string itemName, int count)
        {
            return IsEnoughPlaceForItem(ItemBasePool.GetItem(itemName), count);
        }

        /// <summary>
        /// The single-item form of IsEnoughPlaceForItems, with the same pooled free-slot count.
        /// </summary>
        public bool IsEnoughPlaceForItem(ItemBase item, int count)
        {
            int freeSlotsCounter = BagInventory.GetFreeSlotsAmount();
            freeSlotsCounter += QuickSlots.GetFreeSlotsAmount();


            int resultAmount = count;
            if (item.BaseProperties.IsStackable)
            {
                resultAmount -= AmountCanBePlacedInExistingItemHolders(item, count);
                if (resultAmount > 0)
                {
                    int requiredSlotsAmount = Inventory.GetEmptySlotsAmountToPlaceItems(item, resultAmount);
                    freeSlotsCounter -= requiredSlotsAmount;
                    if (freeSlotsCounter < 0)
                        return false;
                }
            }
            else
            {
                int requiredSlotsAmount = Inventory.GetEmptySlotsAmountToPlaceItems(item, resultAmount);
                freeSlotsCounter -= requiredSlotsAmount;
                if (freeSlotsCounter < 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The bag absorbs first, and the quick slots are asked only for the rest.
        /// </summary>
        private int AmountCanBePlacedInExistingItemHolders(ItemBase item, int amount)
        {
            int counter = 0;
            counter += BagInventory.AmountCanBePlacedInExistingItemHolders(item, amount);
            counter += QuickSlots.AmountCanBePlacedInExistingItemHolders(item, amount - counter);
            return counter;
        }

        /// <summary>
        /// Nothing is checked first, so a short pack removes what exists and the shortfall is lost.
        /// </summary>
        public void RemoveResourcePack(Dictionary<string, int> itemsPack, int packsAmount = 1)
        {
            foreach (KeyValuePair<string, int> itemStack in itemsPack)
            {
                RemoveAmountResourceByName(itemStack.Key, itemStack.Value * packsAmount);
            }
        }

        public void RemoveAmountResourceByName(string itemName, int amount)
        {
            RemoveAmountResource(ItemBasePool.GetItem(itemName), amount);
        }

        /// <summary>
        /// Takes from the bag, then the quick slots, then equipment; any shortfall left after
        /// equipment is discarded.
        /// </summary>
        public void RemoveAmountResource(ItemBase item, int amount)
        {
            amount = BagInventory.RemoveAmountResourceAndReturnNotRemovedAmount(item, amount);
            if (amount > 0)
                amount = QuickSlots.RemoveAmountResourceAndReturnNotRemovedAmount(item, amount);
            if (amount > 0)
                EquipmentInventory.RemoveAmountResourceAndReturnNotRemovedAmount(item, amount);
        }

        /// <summary>
        /// Falls back to the quick slots only when the bag returns null.
        /// </summary>
        public ItemHolder GetItemHolderByItemName(string itemName, int amount = 1)
        {
            ItemHolder holder = BagInventory.GetItemHolderByItemName(itemName, amount);
            if (holder == null)
                holder = QuickSlots.GetItemHolderByItemName(itemName, amount);
            return holder;
        }


        public PlayerInventorySaveModel GetModel()
        {
            PlayerInventorySaveModel saveModel = new PlayerInventorySaveModel();
            saveModel.BagInventorySaveModel = BagInventory.GetInventoryBaseSaveModel();
            saveModel.QuickSlotsInventorySaveModel = QuickSlots.GetInventoryBaseSaveModel();
            saveModel.EquipmentInventorySaveModel = EquipmentInventory.GetInventoryBaseSaveModel();
            return saveModel;
        }

        /// <summary>
        /// Moves each real holder from the other inventory into the bag and quick slots. A holder
        /// that only partly fits keeps its leftover in place, and a fully moved one has its slot
        /// cleared through Remove.
        /// </summary>
        public void Merge(Inventory inventory)
        {
            for (int i = 0; i < inventory.MaxSlotsAmount; i++)
            {
                ItemHolder holder = inventory.GetItemHolderAtSlotIndex(i);
                if (holder != ItemHolder.ItemHolderNull && holder.Item != ItemBase.ItemBaseNull)
                {
                    int restAmount = AddItemPack(holder.Item, holder.Amount, false);
                    holder.Amount = restAmount;
                    if (holder.Amount <= 0)
                        inventory.Remove(i);
                }
            }

            // The adds above ran with notify false, so both receiving inventories are notified
            // once here.
            BagInventory.NotifyChanged();
            QuickSlots.NotifyChanged();
        }
    }
}
