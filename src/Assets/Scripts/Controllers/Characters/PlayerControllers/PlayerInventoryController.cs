/*
 * Wraps a PlayerInventory created at construction, plus an optional second Inventory attached from
 * outside, and moves items between the two. Setup goes through InitializeDefault or
 * RestoreFromModel, and both pass straight through to PlayerInventory. TakeAllFromSlaveInventory
 * merges the attached inventory into the player's. GetAllItemsFromInventoryAndClearItAfter gathers
 * every occupied slot from the quick slots, the equipment and the bag, then empties all three.
 */
using System.Collections.Generic;
using Controllers.InventoryData;
using Controllers.World.Base;
using Models.SaveModels.Player;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Controllers.Characters.PlayerControllers
{
    public class PlayerInventoryController
    {
        /// <summary>
        /// Null until SetSlaveInventory is called; while it is null, TakeAllFromSlaveInventory does
        /// nothing.
        /// </summary>
        public Inventory SlaveInventory { get; private set; }
        public PlayerInventory PlayerInventory;

        public PlayerInventoryController()
        {
            PlayerInventory = new PlayerInventory();
        }

        public void InitializeDefault()
        {
            PlayerInventory.InitializeDefault();
        }

        public void RestoreFromModel(PlayerInventorySaveModel playerInventorySaveModel)
        {
            PlayerInventory.RestoreFromModel(playerInventorySaveModel);
        }

        public void SetSlaveInventory(Inventory inventory)
        {
            SlaveInventory = inventory;
        }

        public void TakeAllFromSlaveInventory()
        {
            if (SlaveInventory != null)
            {
                PlayerInventory.Merge(SlaveInventory);
            }
        }

        /// <summary>
        /// Items are gathered in a fixed order: quick slots, then equipment, then bag. Slots equal
        /// to ItemHolder.ItemHolderNull are skipped, so the list holds only occupied slots and is
        /// empty if every slot is free.
        /// </summary>
        public List<ItemHolder> GetAllItemsFromInventoryAndClearItAfter()
        {
            List<ItemHolder> retValue = new List<ItemHolder>();
            for (int i = 0; i < PlayerInventory.QuickSlots.MaxSlotsAmount; i++)
            {
                ItemHolder itemHolder = PlayerInventory.QuickSlots.GetItemHolderAtSlotIndex(i);
                if (itemHolder != ItemHolder.ItemHolderNull)
                {
                    retValue.Add(itemHolder);
                }
            }
            for (int i = 0; i < PlayerInventory.EquipmentInventory.MaxSlotsAmount; i++)
            {
                ItemHolder itemHolder = PlayerInventory.EquipmentInventory.GetItemHolderAtSlotIndex(i);
                if (itemHolder != ItemHolder.ItemHolderNull)
                {
                    retValue.Add(itemHolder);
                }
            }
            for (int i = 0; i < PlayerInventory.BagInventory.MaxSlotsAmount; i++)
            {
                ItemHolder itemHolder = PlayerInventory.BagInventory.GetItemHolderAtSlotIndex(i);
                if (itemHolder != ItemHolder.ItemHolderNull)
                {
                    retValue.Add(itemHolder);
                }
            }
            // Clearing happens only after all three inventories have been read; clearing any of
            // them earlier would drop its items from the returned list.
            InventoryController.Clear(PlayerInventory.BagInventory);
            InventoryController.Clear(PlayerInventory.QuickSlots);
            InventoryController.Clear(PlayerInventory.EquipmentInventory);
            return retValue;
        }
    }
}
