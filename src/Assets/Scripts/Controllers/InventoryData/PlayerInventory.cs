/*
 * Player-side wrapper around three Inventory instances: bag, equipment and quick slots. Additions
 * try the bag first and then the quick slots. The equipment inventory is only counted and used as
 * the last place to remove resources from. Items that fit nowhere can be dropped into the world at
 * the player's carry point, with an on-screen message. The three fields stay null until
 * InitializeDefault or RestoreFromModel runs, so one of them must be called before anything else.
 * GetModel produces the save data that RestoreFromModel reads back.
 */
using System.Collections.Generic;
using Controllers.MainManagers;
using Controllers.World.Base;
using Models;
using Models.Items;
using Models.SaveModels.Player;
using UnityEngine;
using Utility;

namespace Controllers.InventoryData
{

    public class PlayerInventory
    {
        public Inventory BagInventory;
        public Inventory EquipmentInventory;
        public Inventory QuickSlots;

        public const int BAG_SLOTS_AMOUNT = 20;
        public const int EQUIPMENT_SLOTS_AMOUNT = 4;
        public const int QUICK_SLOTS_AMOUNT = 5;

        public PlayerInventory()
        {
        }

        /// <summary>
        /// Builds empty inventories of the fixed sizes and gives the starter items. The knife and
        /// water bottle go straight into quick slots, and the food goes through AddItem, so it
        /// lands in the bag.
        /// </summary>
        public void InitializeDefault()
        {
            BagInventory = new Inventory(BAG_SLOTS_AMOUNT);
            EquipmentInventory = new Inventory(EQUIPMENT_SLOTS_AMOUNT);
            QuickSlots = new Inventory(QUICK_SLOTS_AMOUNT);
            QuickSlots.Add(FactoryManager.ItemHolderFactory.GetItem("knife", 1));
            QuickSlots.Add(FactoryManager.ItemHolderFactory.GetItem("water_bottle", 5));
            AddItem(FactoryManager.ItemHolderFactory.GetItem("canned_food_fish", 4));
        }

        public void RestoreFromModel(PlayerInventorySaveModel playerInventorySaveModel)
        {
            BagInventory = new Inventory(playerInventorySaveModel.BagInventorySaveModel);
            QuickSlots = new Inventory(playerInventorySaveModel.QuickSlotsInventorySaveModel);
            EquipmentInventory = new Inventory(playerInventorySaveModel.EquipmentInventorySaveModel);
        }

        /// <summary>
        /// Sums matches across all three inventories, equipment included.
        /// </summary>
        public int GetAmountResourceByName(string name)
        {
            int amount = 0;
            amount += BagInventory.GetAmountResourceByName(name);
            amount += EquipmentInventory.GetAmountResourceByName(name);
            amount += QuickSlots.GetAmountResourceByName(name);
            return amount;
        }

        public int GetAmountResource(ItemBase item)
        {
            int amount = 0;
            amount += BagInventory.GetAmountResource(item);
            amount += EquipmentInventory.GetAmountResource(item);
            amount += QuickSlots.GetAmountResource(item);
            return amount;
        }

        /// <summary>
        /// Every entry must be covered value times packsAmount. Example: {"wood": 3} with
        /// packsAmount 2 needs 6 wood. An empty dictionary returns true.
        /// </summary>
        public bool ContainsItemPack(Dictionary<string, int> itemPack, int packsAmount = 1)
        {
            foreach (var pair in itemPack)
            {
                int amount = this.GetAmountResourceByName(pair.Key);
                if (amount < pair.Value * packsAmount)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The holder is never split between inventories. It goes whole into the bag if the bag
        /// accepts the full amount, else whole into quick slots, else nowhere and false is
        /// returned.
        /// </summary>
        public bool AddItem(ItemHolder itemHolder)
        {
            if (itemHolder == ItemHolder.ItemHolderNull || itemHolder.Item == ItemBase.ItemBaseNull)
            {
                return false;
            }

            if (BagInventory.CanBeAddedItem(itemHolder.Item, itemHolder.Amount))
            {
                BagInventory.Add(itemHolder);
                return true;
            }

            if (QuickSlots.CanBeAddedItem(itemHolder.Item, itemHolder.Amount))
            {
                QuickSlots.Add(itemHolder);
                return true;
            }

            return false;
        }

        public bool AddItem(string itemName, int amount)
        {
            return AddItem(FactoryManager.ItemHolderFactory.GetItem(itemName, amount));
        }

        /// <summary>
        /// Each entry is added, with its overflow dropped, for value times packsAmount. The bag and
        /// quick slots are notified once more at the end.
        /// </summary>
        public void AddItemPackOrDropToTheGround(Dictionary<string, int> items, int packsAmount = 1)
        {
            foreach (var pair in items)
            {
                AddItemPackOrDropToTheGround(pair.Key, pair.Value * packsAmount, false);
            }

            BagInventory.NotifyChanged();
            QuickSlots.NotifyChanged();
        }

        public void AddItemPackOrDropToTheGround(string itemName, int amount, bool notify = true)
        {
            AddItemPackOrDropToTheGround(FactoryManager.ItemBasePool.GetItem(itemName), amount);
        }

        /// <summary>
        /// Whatever AddItemPack could not place is dropped. A remainder of 0 makes the drop return
        /// early.
        /// </summary>
        public void AddItemPackOrDropToTheGround(ItemBase itemBase, int amount, bool notify = true)
        {
            int remainder = AddItemPack(itemBase, amount, notify);
            DropItemToTheGround(itemBase, remainder);
        }

        public void AddItemOrDropToTheGround(ItemHolder holder)
        {
            // Add lowers the holder's Amount to its leftover, so quick slots receive only what the
            // bag rejected. Short-circuiting means quick slots are tried only when the bag left
            // something, and a drop happens only when both did.
            if (BagInventory.Add(holder) > 0 && QuickSlots.Add(holder) > 0)
            {
                DropItemToTheGround(holder);
            }
        }

        public void DropItemToTheGround(ItemHolder holder)
        {
            if (holder == ItemHolder.ItemHolderNull || holder.Amount == 0)
                return;

            // Reaches the player and world through the GameManager singleton, so a level with a
            // player must be loaded.
            LevelManager levelManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager;

            levelManager.Player.PlayerUiController.ShowItemDroppedText(holder.Item.BaseProperties.Icon, "-" + holder.Amount,
                Localization.Get(holder.Item.BaseProperties.LocalizedName));
            levelManager.ItemCreationManager.WorldItemObjectCreator.DropOnGround(holder,
                levelManager.Player.WorldInteractionController.CarryObjectPoint.transform.position);
        }

        public void DropItemToTheGround(ItemBase itemBase, int amount)
        {
            if (amount <= 0)
                return;

            LevelManager levelManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager;

            levelManager.Player.PlayerUiController.ShowItemDroppedText(itemBase.BaseProperties.Icon, "-" + amount,
                Localization.Get(itemBase.BaseProperties.LocalizedName));
            levelManager.ItemCreationManager.WorldItemObjectCreator.DropOnGround(itemBase, amount,
                levelManager.Player.WorldInteractionController.CarryObjectPoint.transform.position);
        }

        /// <summary>
        /// Bag first, then quick slots. Returns the amount neither could take.
        /// </summary>
        public int AddItemPack(ItemBase itemBase, int amount, bool notify = true)
        {
            int remainder = BagInventory.AddItemsPack(itemBase, amount, notify);
            if (remainder > 0)
            {
                remainder = QuickSlots.AddItemsPack(itemBase, remainder, notify);
            }

            return remainder;
        }

        /// <summary>
        /// Checks space for the whole dictionary before adding anything, so a false result leaves
        /// both inventories unchanged.
        /// </summary>
        public bool AddItemsPack(Dictionary<ItemBase, int> itemsDict, bool notify = true)
        {
            if (IsEnoughPlaceForItems(itemsDict))
            {
                foreach (var pair in itemsDict)
                {
                    int remainder = BagInventory.AddItemsPack(pair.Key, pair.Value, notify);
                    if (remainder > 0)
                    {
                        QuickSlots.AddItemsPack(pair.Key, remainder, notify);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Estimates slot use against one pool of free slots shared by the bag and quick slots. For
        /// stackable items, the part that fits into existing stacks costs no slots. Example: 3 free
        /// slots and 25 units with 5 stack space left means 20 units; with MaxInSlot 10 that needs
        /// 2 slots, leaving 1. Each entry's stack space is computed on its own, against the current
        /// contents.
        /// </summary>
        public bool IsEnoughPlaceForItems(Dictionary<ItemBase, int> itemsDict)
        {
            int freeSlots = BagInventory.GetFreeSlotsAmount();
            freeSlots += QuickSlots.GetFreeSlotsAmount();
            foreach (var pair in itemsDict)
            {
                int amount = pair.Value;
                if (pair.Key.BaseProperties.IsStackable)
                {
                    amount -= AmountCanBePlacedInExistingItemHolders(pair.Key, pair.Value);
                    if (amount > 0)
                    {
                        int addedSlots = Inventory.GetEmptySlotsAmountToPlaceItems(pair.Key, amount);
                        freeSlots -= addedSlots;
                        if (freeSlots < 0)
                        {
                            return false;
                        }
                    }
                    continue;
                }
                else
                {
                    int addedSlots = Inventory.GetEmptySlotsAmountToPlaceItems(pair.Key, amount);
                    freeSlots -= addedSlots;
                    if (freeSlots < 0)
                    {
                        return false;
                    }
                }
            }
            return freeSlots >= 0;
        }

        public bool IsEnoughPlaceForItem(string itemName, int count)
        {
            return IsEnoughPlaceForItem(FactoryManager.ItemBasePool.GetItem(itemName), count);
        }

        /// <summary>
        /// Same estimate as IsEnoughPlaceForItems for a single item.
        /// </summary>
        public bool IsEnoughPlaceForItem(ItemBase item, int count)
        {
            int freeSlots = BagInventory.GetFreeSlotsAmount();
            freeSlots += QuickSlots.GetFreeSlotsAmount();

            int amount = count;
            if (item.BaseProperties.IsStackable)
            {
                amount -= AmountCanBePlacedInExistingItemHolders(item, count);
                if (amount > 0)
                {
                    int addedSlots = Inventory.GetEmptySlotsAmountToPlaceItems(item, amount);
                    freeSlots -= addedSlots;
                    if (freeSlots < 0)
                    {
                        return false;
                    }
                }
            }
            else
            {
                int addedSlots = Inventory.GetEmptySlotsAmountToPlaceItems(item, amount);
                freeSlots -= addedSlots;
                if (freeSlots < 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Fills bag stack space first and offers only the rest to quick slots, so the total never
        /// exceeds amount.
        /// </summary>
        private int AmountCanBePlacedInExistingItemHolders(ItemBase item, int amount)
        {
            int res = 0;
            res += BagInventory.AmountCanBePlacedInExistingItemHolders(item, amount);
            amount -= res;
            res += QuickSlots.AmountCanBePlacedInExistingItemHolders(item, amount);
            return res;
        }

        /// <summary>
        /// Does not check availability itself. Any amount that can't be found is discarded by
        /// RemoveAmountResource.
        /// </summary>
        public void RemoveResourcePack(Dictionary<string, int> itemsPack, int packsAmount = 1)
        {
            foreach (var pair in itemsPack)
            {
               RemoveAmountResourceByName(pair.Key, pair.Value * packsAmount);
            }
        }

        public void RemoveAmountResourceByName(string itemName, int amount)
        {
            RemoveAmountResource(FactoryManager.ItemBasePool.GetItem(itemName), amount);
        }

        /// <summary>
        /// Drains the bag, then quick slots, then equipment. Whatever is still missing after
        /// equipment is ignored.
        /// </summary>
        public void RemoveAmountResource(ItemBase item, int amount)
        {
            amount = BagInventory.RemoveAmountResourceAndReturnNotRemovedAmount(item, amount);
            if (amount > 0)
            {
                amount = QuickSlots.RemoveAmountResourceAndReturnNotRemovedAmount(item, amount);
            }
            if (amount > 0)
            {
                EquipmentInventory.RemoveAmountResourceAndReturnNotRemovedAmount(item, amount);
            }
        }

        /// <summary>
        /// Searches the bag and then quick slots only. Returns null when neither has a match.
        /// </summary>
        public ItemHolder GetItemHolderByItemName(string itemName, int amount = 1)
        {
            var res = BagInventory.GetItemHolderByItemName(itemName, amount);
            if (res == null)
            {
                res = QuickSlots.GetItemHolderByItemName(itemName, amount);
            }
            return res;
        }

        public PlayerInventorySaveModel GetModel()
        {
            PlayerInventorySaveModel model = new PlayerInventorySaveModel();
            model.BagInventorySaveModel = BagInventory.GetInventoryBaseSaveModel();
            model.QuickSlotsInventorySaveModel = QuickSlots.GetInventoryBaseSaveModel();
            model.EquipmentInventorySaveModel = EquipmentInventory.GetInventoryBaseSaveModel();
            return model;
        }

        /// <summary>
        /// Moves each holder from another inventory into this player's inventories through AddItem.
        /// A holder is removed from the source only if it was accepted, so items that don't fit
        /// stay where they were. Empty slots are skipped because AddItem rejects null holders.
        /// Notifications are sent once at the end.
        /// </summary>
        public void Merge(Inventory inventory)
        {
            for (int i = 0; i < inventory.MaxSlotsAmount; i++)
            {
                ItemHolder item = inventory.GetItemHolderAtSlotIndex(i);
                if (AddItem(item))
                {
                    inventory.Remove(i, false);
                }
            }
            inventory.NotifyChanged();
            this.BagInventory.NotifyChanged();
            this.QuickSlots.NotifyChanged();
        }
    }
}
