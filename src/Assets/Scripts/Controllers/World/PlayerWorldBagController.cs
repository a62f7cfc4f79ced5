/*
 * Controls a bag of items lying in the world that the player collects by interacting with it. When
 * first created it registers a map marker through the global map controller; when restored it
 * takes the saved marker id instead. On use it passes every held item to the inventory's
 * add-or-drop call, removes that marker by id and destroys its own GameObject.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Models.SaveModels.Player;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class PlayerWorldBagController : MonoBehaviour, IBaseInteractive
    {
        public string BagId;
        private List<ItemHolder> _items;

        /// <summary>
        /// Keeps the id returned for the new marker so that Use can remove that same marker later;
        /// the items list is stored by reference.
        /// </summary>
        public void Initialize(string sceneName, List<ItemHolder> items)
        {
            BagId = GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.GlobalMapController.CreateBagMapMarkerController(sceneName, transform.position, items).BagId;
            _items = items;
        }

        /// <summary>
        /// Restores the bag without creating a marker, rebuilding each item from its saved model.
        /// </summary>
        public void SetModel(PlayerWorldBagSaveModel saveModel)
        {
            BagId = saveModel.BagId;
            _items = new List<ItemHolder>();
            foreach (ItemHolderSaveModel itemHolder in saveModel.SavedItems)
            {
                _items.Add(itemHolder.BuildItemHolder());
            }
        }

        public bool Use(PlayerViewController pvc = null)
        {
            PlayerInventory playerInventory
                = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.InventoryController.PlayerInventory;
            foreach (ItemHolder itemHolder in _items)
            {
                playerInventory.AddItemOrDropToTheGround(itemHolder);
            }

            GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.GlobalMapController.RemoveBagMarker(BagId);
            Destroy(gameObject);
            return true;
        }
    }
}
