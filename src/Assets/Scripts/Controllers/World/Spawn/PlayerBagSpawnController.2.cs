/*
 * Turns the player's whole inventory into a bag object in the world and tracks every bag by its
 * BagId. AddBag collects the non-empty holders from quick slots, equipment and bag, in that order,
 * then empties those three inventories. It gives the items to a new bag tagged with the current
 * scene name. Bags from a save come back through CreateBagFromSaveModel. Initialize must run
 * first, since it creates the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.SaveModels.Player;

namespace Assets.Scripts.Controllers.World.Spawn
{
    public class PlayerBagSpawnController : MonoBehaviour
    {
        public Dictionary<string, PlayerWorldBagController> PlayerBags;

        public void Initialize()
        {
            PlayerBags = new Dictionary<string, PlayerWorldBagController>();
        }

        public void AddBag(Vector3 position)
        {
            var newBag = SpawnBagInWorld(position);

            PlayerInventory playerInventory = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.InventoryController.PlayerInventory;

            // Init
            List<ItemHolder> items = new List<ItemHolder>();
            // Only occupied slots are kept, because ItemHolderNull marks an empty slot.
            for (int i = 0; i < playerInventory.QuickSlots.MaxSlotsAmount; i++)
            {
                ItemHolder itemHolder = playerInventory.QuickSlots.GetItemHolderAtSlotIndex(i);
                if (itemHolder != ItemHolder.ItemHolderNull)
                {
                    items.Add(itemHolder);
                }
            }

            for (int i = 0; i < playerInventory.EquipmentInventory.MaxSlotsAmount; i++)
            {
                ItemHolder itemHolder = playerInventory.EquipmentInventory.GetItemHolderAtSlotIndex(i);
                if (itemHolder != ItemHolder.ItemHolderNull)
                {
                    items.Add(itemHolder);
                }
            }

            for (int i = 0; i < playerInventory.BagInventory.MaxSlotsAmount; i++)
            {
                ItemHolder itemHolder = playerInventory.BagInventory.GetItemHolderAtSlotIndex(i);
                if (itemHolder != ItemHolder.ItemHolderNull)
                {
                    items.Add(itemHolder);
                }
            }

            // Clear player inventory slots
            InventoryController.Clear(playerInventory.BagInventory);
            // The list is built before the slots are emptied, so it still holds every item.
            InventoryController.Clear(playerInventory.QuickSlots);
            InventoryController.Clear(playerInventory.EquipmentInventory);

            newBag.Initialize(GameManager.Instance.DataManager.MainGameLogic.GameScenesManager.CurrentSceneData.SceneName, items);

            // Dictionary.Add throws if a bag with the same BagId is already tracked, unlike the
            // indexer used for loaded bags.
            PlayerBags.Add(newBag.BagId, newBag);
        }

        public void CreateBagFromSaveModel(PlayerWorldBagSaveModel saveModel)
        {
            var newBag = SpawnBagInWorld(saveModel.Position);
            newBag.SetModel(saveModel);
            // The indexer replaces any entry already stored under this BagId.
            PlayerBags[newBag.BagId] = newBag;
        }

        public void RemoveBag(string bagId)
        {
            // An unknown id is ignored.
            if (PlayerBags.ContainsKey(bagId))
            {
                Destroy(PlayerBags[bagId].gameObject);
            }
        }

        private PlayerWorldBagController SpawnBagInWorld(Vector3 position)
        {
            // The prefab is created without a parent and moved to the given position, and the
            // caller then fills the bag with its contents.
            GameObject playerWorldBag = AssetResourcesManager.InstantiateFromReference("PlayerWorldBagPrefab", null);
            playerWorldBag.transform.position = position;
            return playerWorldBag.GetComponent<PlayerWorldBagController>();
        }
    }
}
