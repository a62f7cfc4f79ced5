/*
 * Spawns the player's backpack objects into the scene and tracks them so they can be torn down.
 * Initialize must run first, because it caches the level manager and world controller and creates
 * the root object that scene views are parented under. Bag models come from the backpacks manager.
 * On scene load, only bags whose place matches the player's current scene get a view. A new
 * backpack has its position snapped to the water surface or the ground before its view is created.
 * ManualDestroy tears down the tracked views, the root and this object.
 */
using System.Collections.Generic;
using Controllers.MainManagers;
using Controllers.Map;
using Controllers.World.GlobalWorldScripts;
using Models.SaveModels.Player;
using UnityEngine;

namespace Controllers.World.Spawn
{
    public class PlayerBagSpawnController : MonoBehaviour
    {
        private LevelManager _levelManager;
        private GlobalWorldScripts.GlobalWorldController _globalWorldController;

        private GameObject _playerBagsRoot;
        /// <summary>
        /// Views created by both spawn paths; ManualDestroy walks this list to release each one.
        /// </summary>
        private readonly List<BackpackSceneView> _spawnedBags = new List<BackpackSceneView>();

        /// <summary>
        /// Keyed by BagId; indexed assignment means a save model with an existing id replaces the
        /// entry instead of throwing.
        /// </summary>
        public Dictionary<string, PlayerWorldBagController> PlayerBags = new Dictionary<string, PlayerWorldBagController>();

        public void Initialize()
        {
            _levelManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager;
            _globalWorldController = GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController;

            CreatePlayerBagsRootObject();
        }

        /// <summary>
        /// Relies on Initialize having set _globalWorldController and _playerBagsRoot.
        /// </summary>
        public void SpawnBagViewsOnSceneLoading()
        {
            var sceneName = _globalWorldController.PlayerController.CurrentPlaceOnGlobalMap.PlaceData.SceneName;
            
            foreach (var bag in _globalWorldController.EntityManager.BackpacksManager.PlayerBags)
            {
                // Bags dropped in other places are skipped, so they get no view in this scene.
                if (bag.CurrentPlaceOnGlobalMap.PlaceData.SceneName == sceneName)
                {
                    var view = CreateBackpackViewOnScene(bag.LocalPosition);
                    view.SetModel(bag);
                    _spawnedBags.Add(view);
                }
            }
        }

        public void SpawnNewPlayerBackpack()
        {
            var backpack = _globalWorldController.EntityManager.BackpacksManager.CreatePlayerCurrentBackpack();
            // The model's position is corrected first, so the view and the model share the
            // adjusted point.
            backpack.UpdateLocalPosition(UpdateBackpackPosition(backpack.LocalPosition));
            
            var view = CreateBackpackViewOnScene(backpack.LocalPosition);
            view.SetModel(backpack);
            _spawnedBags.Add(view);
        }
        
        public void ManualDestroy()
        {
            if (_spawnedBags != null)
            {
                foreach (var bag in _spawnedBags)
                {
                    if (bag != null)
                        bag.ManualDestroy();
                }
            }
            
            if (_playerBagsRoot != null)
                Destroy(_playerBagsRoot);
            
            Destroy(gameObject);
        }

        public void CreateBagFromSaveModel(PlayerWorldBagSaveModel saveModel)
        {
            var newBag = SpawnBagInWorld(saveModel.Position);
            newBag.SetModel(saveModel);
            PlayerBags[newBag.BagId] = newBag;
        }

        public void RemoveBag(string bagId)
        {
            // Unknown ids are ignored.
            if (PlayerBags.ContainsKey(bagId))
            {
                Destroy(PlayerBags[bagId].gameObject);
            }
        }

        private PlayerWorldBagController SpawnBagInWorld(Vector3 position)
        {
            // Unlike scene views, these instances are not parented under _playerBagsRoot and are
            // not added to _spawnedBags.
            GameObject playerWorldBag = AssetResourcesManager.InstantiateFromReference("PlayerWorldBagPrefab", null);
            playerWorldBag.transform.position = position;
            return playerWorldBag.GetComponent<PlayerWorldBagController>();
        }

        private Vector3 UpdateBackpackPosition(Vector3 position)
        {
            // In water, the bag is lifted to the top face of the water box: center y plus
            // half-height, so center 2 and extents 0.5 give y 2.5.
            if (_levelManager.Player != null && _levelManager.Player.CurrentWaterVolumeController != null)
            {
                var waterCollider = _levelManager.Player.CurrentWaterVolumeController.GetComponent<BoxCollider>();
                position.y = waterCollider.bounds.center.y + waterCollider.bounds.extents.y;
            }
            else
            {
                // The ray reaches only 3 units; a bag 5 units above the ground finds no hit and
                // keeps its mid-air position.
                var ray = new Ray(position, Vector3.down);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, 3f))
                    position = hit.point;
            }

            return position;
        }

        private BackpackSceneView CreateBackpackViewOnScene(Vector3 position)
        {
            var bag = AssetResourcesManager.InstantiateFromReference("PlayerWorldBagPrefab");
            // Parenting under the root means destroying the root in ManualDestroy also removes
            // every view.
            bag.transform.SetParent(_playerBagsRoot.transform);
            bag.transform.position = position;
            return bag.GetComponent<BackpackSceneView>();
        }

        private void CreatePlayerBagsRootObject()
        {
            _playerBagsRoot = AssetResourcesManager.CreateEmptyGameObject("PlayerBagsRoot");
        }
    }
}
