/*
 * Turns an inventory, quick-bar or equipment slot dropped onto this area into an item lying in the
 * world. OnDrop receives the dragged slot object, DropObject empties whichever slot component it
 * carries, and CreateWorldObject spawns the matching world object at the player's drop point and
 * logs the drop. Init must run first, because spawning and logging both go through the stored
 * GameManager.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.InventoryControllers
{
    public class DropPlaceController : MonoBehaviour
    {

        private GameManager _gameManager;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
        }

        /// <summary>
        /// NGUI sends this message to the object something was dropped on, so go is the dragged
        /// slot, not this drop area.
        /// </summary>
        private void OnDrop(GameObject go)
        {
            DropObject(go);
        }

        /// <summary>
        /// The three checks are independent, and each acts only when its component is present and
        /// holds an item. A plain inventory slot gives the item up through its inventory's Remove,
        /// while quick and equipment slots are cleared directly and redrawn.
        /// </summary>
        private void DropObject(GameObject go)
        {
            var inventoryItemController = go.GetComponent<InventorySlotController>();
            if (inventoryItemController != null && inventoryItemController.Item != null)
            {
                var item = inventoryItemController.Item;
                inventoryItemController.Inventory.Remove(item);
                CreateWorldObject(item);
            }

            // quickbar item
            var quickBarItemController = go.GetComponent<QuickSlotController>();
            if (quickBarItemController != null && quickBarItemController.Item != null)
            {
                CreateWorldObject(quickBarItemController.Item);

                quickBarItemController.Item = null;
                quickBarItemController.UpdateView();
            }


         
            // equipment
            var equipmentSlotController = go.GetComponent<EquipmentSlotController>();
            if (equipmentSlotController != null && equipmentSlotController.Item != null)
            {
                CreateWorldObject(equipmentSlotController.Item);

                equipmentSlotController.Item = null;
                equipmentSlotController.UpdateView();
            }
        }

        /// <summary>
        /// create dropped world object
        /// </summary>
        /// <param name="item"></param>
        public void CreateWorldObject(ItemHolder item)
        {
            GameObject createdGo = null;
            if (!String.IsNullOrEmpty(item.Item.Prefab))
            {
                createdGo = _gameManager.ResourcesManager.Instantiate(item.Item.Prefab);
            }
            // Reached both when the item has no prefab name and when instantiating the named
            // prefab returned null. The generic prefab is then told which item it stands for
            // through ItemType.
            if (createdGo == null)
            {
                // default prefab
                createdGo = _gameManager.ResourcesManager.Instantiate(item.Item.DefaultPrefab);

                createdGo.GetComponent<WorldItem>().ItemType = item.Item.Name;
                
            }
            // Every spawned prefab, named or default, is expected to carry a WorldItem component.
            createdGo.GetComponent<WorldItem>().Amount = item.Amount;
            createdGo.GetComponent<WorldItem>().LocalizationName = item.Item.LocalizedName;
            createdGo.transform.position = _gameManager.Player.DropObjectSpawnPlace.transform.position;

            _gameManager.Player.MainHud.InfoLog.ShowText(item.Item.Name + " dropped on the ground");
        }
    }
}
