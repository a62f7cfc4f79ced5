/*
 * Tracks player backpacks left on the global map. It updates them each tick, saves and restores
 * them, and creates a new one holding everything the player carried. Removal is deferred:
 * AddBagToRemoveList queues a bag, and ManualUpdate removes queued bags only after updating all
 * bags, so PlayerBags is not changed while the loop walks it. OnBackpackCreate is raised for bags
 * created from save data and from the player's inventory alike.
 */
using System;
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.Map;
using Controllers.MainManagers;
using Controllers.World.Base;
using Models.SaveModels;
using Models.SaveModels.Player;

namespace Controllers.World.GlobalWorldScripts.GlobalEntities
{
    public class GlobalBackpacksManager
    {
        public Action<GlobalBackpackController> OnBackpackCreate;

        public List<GlobalBackpackController> PlayerBags = new List<GlobalBackpackController>();

        /// <summary>
        /// Bags queued by AddBagToRemoveList, removed and cleared at the end of the next
        /// ManualUpdate.
        /// </summary>
        private List<GlobalBackpackController> _bagsToDestroy = new List<GlobalBackpackController>();
        
        private GlobalWorldController _globalWorldController;

        public GlobalBackpacksManager(GlobalWorldController globalWorldController)
        {
            _globalWorldController = globalWorldController;
        }

        public void ManualUpdate(float deltaTime)
        {
            foreach (GlobalBackpackController backpack in PlayerBags)
            {
                backpack.ManualUpdate(deltaTime);
            }

            foreach (var backpack in _bagsToDestroy)
            {
                RemoveBackpack(backpack);
            }
            
            _bagsToDestroy.Clear();
        }

        public void AddBagToRemoveList(GlobalBackpackController backpack)
        {
            _bagsToDestroy.Add(backpack);
        }

        public void RemoveBackpack(GlobalBackpackController backpack)
        {
            PlayerBags.Remove(backpack);
            backpack.ManualDestroy();
        }

        public void AddToSaveData(GlobalWorldSaveModel worldSaveModel)
        {
            // With no bags the save's PlayerBags is left as it was rather than set to an empty
            // list.
            if (PlayerBags.Count > 0)
            {
                worldSaveModel.PlayerBags = new List<PlayerWorldBagSaveModel>();
                foreach (var playerBag in PlayerBags)
                {
                   worldSaveModel.PlayerBags.Add(playerBag.GetModel());
                }
            }
        }

        /// <summary>
        /// Reads PlayerBags from the save without a null check; each saved bag becomes a controller
        /// and goes through the same add path as new bags.
        /// </summary>
        public void RestoreFromSaveData(GlobalWorldSaveModel worldSaveModel)
        {
            foreach (var bagModel in worldSaveModel.PlayerBags)
            {
                var newBackpack = new GlobalBackpackController(_globalWorldController);
                newBackpack.SetSaveModel(bagModel);
                
                AddNewBackpackToList(newBackpack);
            }
        }
        
        /// <summary>
        /// Moves every item out of the player's inventory into a new bag placed at the player's
        /// current map place and local position.
        /// </summary>
        public GlobalBackpackController CreatePlayerCurrentBackpack()
        {
            var bagController = new GlobalBackpackController(_globalWorldController);

            GlobalPlayerController playerController = _globalWorldController.PlayerController;
            List<ItemHolder> items = playerController.InventoryController.GetAllItemsFromInventoryAndClearItAfter();

            bagController.SetData(playerController.CurrentPlaceOnGlobalMap, playerController.LocalPosition, items);
                
            AddNewBackpackToList(bagController);

            return bagController;
        }

        private void AddNewBackpackToList(GlobalBackpackController backpack)
        {
            PlayerBags.Add(backpack);
                    
            if (OnBackpackCreate != null)
            {
                OnBackpackCreate(backpack);
            }
        }
    }
}
