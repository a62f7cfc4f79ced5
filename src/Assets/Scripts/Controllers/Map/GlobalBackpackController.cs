/*
 * A backpack of items left at a position in one global map place that expires after MAX_LIFE_TIME
 * seconds. It is filled either by SetData for a new drop or by SetSaveModel from a save. GetModel
 * stores the remaining lifetime as a back-dated placement time, so a later load can derive it
 * again from the wall clock. Each manual update drains the timer and, once it runs out, queues the
 * bag for removal; PickUp hands every item to the player inventory and removes the bag.
 */
using System;
using System.Collections.Generic;
using Controllers.World.GlobalWorldScripts;
using Models.SaveModels.Player;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.Map
{
    public class GlobalBackpackController : GlobalObjectController
    {
        private List<World.Base.ItemHolder> _itemsInBackpack;

        private float _timeLeft;
        /// <summary>
        /// Lifetime in seconds; remaining time is measured against it both while running and across
        /// saves.
        /// </summary>
        private const float MAX_LIFE_TIME = 3600;

        public GlobalBackpackController(GlobalWorldController globalWorldController) : base(globalWorldController)
        {
        }

        public void SetData(GlobalMapPlace globalMapPlace,Vector3 position, List<World.Base.ItemHolder> items)
        {
            CurrentPlaceOnGlobalMap = globalMapPlace;
            LocalPosition = position;
            // The global position is always derived from the local one through the current place;
            // UpdateLocalPosition keeps the two in step the same way.
            GlobalPosition = CurrentPlaceOnGlobalMap.LocalToGlobalPosition(position);
            _itemsInBackpack = items;
            _timeLeft = MAX_LIFE_TIME;
        }

        public void SetSaveModel(PlayerWorldBagSaveModel saveModel)
        {
            CurrentPlaceOnGlobalMap = _globalWorldController.GlobalMapPlaceManager.GetMapPlaceBySceneName(saveModel.SceneName);
            LocalPosition = saveModel.Position;
            GlobalPosition = CurrentPlaceOnGlobalMap.LocalToGlobalPosition(LocalPosition);

            _itemsInBackpack = new List<World.Base.ItemHolder>();

            foreach (var itemSaveModel in saveModel.SavedItems)
            {
                _itemsInBackpack.Add(new World.Base.ItemHolder(itemSaveModel));
            }
            
            // Remaining time is the lifetime minus wall-clock seconds since placement, so time
            // spent with the game closed also counts: placed 1000 s ago gives 2600 s left. It can
            // be negative, and then the first update queues removal.
            _timeLeft = (float) (MAX_LIFE_TIME - (DateTime.Now.Subtract(saveModel.PlaceTime)).TotalSeconds);
        }

        public PlayerWorldBagSaveModel GetModel()
        {
            PlayerWorldBagSaveModel playerWorldBagSaveModel = new PlayerWorldBagSaveModel();

            // Back-dating the placement time by the seconds already used lets SetSaveModel recover
            // the same value: with 2600 s left, PlaceTime becomes now minus 1000 s.
            playerWorldBagSaveModel.PlaceTime = DateTime.Now.AddSeconds(-(MAX_LIFE_TIME - _timeLeft));
            playerWorldBagSaveModel.SceneName = CurrentPlaceOnGlobalMap.PlaceData.SceneName;
            playerWorldBagSaveModel.Position = LocalPosition;
            playerWorldBagSaveModel.SavedItems = new List<Models.SaveModels.ItemHolderSaveModel>();

            foreach (var itemHolder in _itemsInBackpack)
            {
                playerWorldBagSaveModel.SavedItems.Add(itemHolder.GetModel());
            }
            
            return playerWorldBagSaveModel;
        }

        protected override void OnManualUpdate(float deltaTime)
        {
            _timeLeft -= deltaTime;
            // The check holds on every update once the timer is at or below zero, not only the
            // first.
            if (_timeLeft <= 0)
            {
                _globalWorldController.EntityManager.BackpacksManager.AddBagToRemoveList(this);
            }
        }

        public void PickUp()
        {
            Controllers.InventoryData.PlayerInventory pi = _globalWorldController.PlayerController.InventoryController.PlayerInventory;
            foreach (var item in _itemsInBackpack)
            {
                pi.AddItemOrDropToTheGround(item);
            }
            // The bag is removed after the loop, whatever each item's outcome was.
            _globalWorldController.EntityManager.BackpacksManager.RemoveBackpack(this);
        }

        public void UpdateLocalPosition(Vector3 position)
        {
            LocalPosition = position;
            GlobalPosition = CurrentPlaceOnGlobalMap.LocalToGlobalPosition(position);
        }
    }
}
