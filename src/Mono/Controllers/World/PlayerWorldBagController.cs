/*
 * Keeps a list of item holders for a bag lying in the world and ties it to a bag marker on the
 * global map by its id. The bag gets its items and id in one of two ways: Initialize creates a new
 * marker, and SetModel rebuilds the list from a save model. Use hands every item to the player's
 * inventory, removes the marker and destroys the bag's object.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Models.Interactive.Interfaces;
using Models.SaveModels.Player;
using UnityEngine;

namespace Controllers.World
{
    public class PlayerWorldBagController : MonoBehaviour, IBaseInteractive
    {
        public string BagId;

        /// <summary>
        /// Set only by Initialize or SetModel, so one of them must run before Use or the loop there
        /// has no list.
        /// </summary>
        private List<Base.ItemHolder> _items;
        
        public void Initialize(string sceneName, List<Base.ItemHolder> items)
        {
            // The marker is created at the object's current position, so the transform must be
            // placed before this call.
            BagId = GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.GlobalMapController
                .CreateBagMapMarkerController(sceneName, transform.position, items).BagId;
            _items = items;
        }

        public void SetModel(PlayerWorldBagSaveModel saveModel)
        {
            BagId = saveModel.BagId;
            // Builds a new list from the saved items and reuses the saved id without creating a
            // marker.
            _items = new List<Base.ItemHolder>();
            foreach (var itemSaveModel in saveModel.SavedItems)
                _items.Add(itemSaveModel.BuildItemHolder());
        }
        
        public bool Use(PlayerViewController pvc = null)
        {
            PlayerInventory playerInventory = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.InventoryController.PlayerInventory;
            foreach (var item in _items)
                playerInventory.AddItemOrDropToTheGround(item);

            // The marker is removed by the same id that Initialize or SetModel stored.
            GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.GlobalMapController.RemoveBagMarker(BagId);
            Destroy(gameObject);
            // The bag is always consumed, so Use reports success every time.
            return true;
        }
    }
}
