/*
 * Spawns pooled world items on the terrain ahead of the player as they walk, and returns them to
 * the pool once the player is far away. Each type is limited by an available count that regrows on
 * a timer. Initialize creates a root object, caches the player and the pool, subscribes to player
 * movement and builds the templates. Update and OnCharacterMove do nothing until that has
 * happened. Movement drains a timer that triggers a removal pass and then a spawn pass. Update
 * ticks the per-type cooldowns every ten seconds. Saving and restoring carry the counts across
 * sessions, with credit for the time spent away.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.LevelEntities;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Models.SaveModels.SpawnZone;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Controllers.World.Spawn
{
    public class UnderfootResourcesSpawnController : MonoBehaviour
    {
        //Configs
        private const float _waterLevel             = 5f;
        /// <summary>
        /// Items farther than this from the player, measured in 3D, are returned to the pool.
        /// </summary>
        private const float _distanceToRemove       = 50f;
        /// <summary>
        /// How far ahead of the player items are placed. Half of it is also the sideways spread.
        /// </summary>
        private const float _distanceToSpawn        = 40f;


        //Refs
        private PlayerViewController _playerViewController;
        private ObjectPoolController _poolController;
        
        /// <summary>
        /// A movement budget rather than a time. It is reduced by the squared horizontal step and
        /// reset to 2 after each pass.
        /// </summary>
        private float _updateTimer;

        //Data
        private readonly List<WorldItem> _spawnedItems = new List<WorldItem>();
        /// <summary>
        /// How many more of each type may be spawned. It drops by one per spawn and rises by one
        /// per item returned to the pool or per cooldown tick, up to MaxSpawnCount.
        /// </summary>
        private Dictionary<string, int> _itemsCountAvailable;
        /// <summary>
        /// Seconds left until each type regrows one unit.
        /// </summary>
        private Dictionary<string, float> _cooldownData = new Dictionary<string, float>();
        private List<string> _availableItemsKeys;

        private Dictionary<string, UnderfootResourceTemplate> _templates = new Dictionary<string, UnderfootResourceTemplate>();
        private Transform _itemsRoot;
        
        private bool _initialized;

        /// <summary>
        /// The first cooldown tick comes after 60 seconds, and later ticks come every 10.
        /// </summary>
        private float _cooldownTimer = 60;
        
        public void Initialize()
        {
            CreateUnderfootRootObject();
            _playerViewController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            _poolController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController;
            GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.PlayerMovementController.OnCharacterMove += OnCharacterMove;
            CreateTemplates();
            _initialized = true;
        }

        /// <summary>
        /// Each tick subtracts a fixed 10 seconds from every type's timer rather than the exact
        /// elapsed time.
        /// </summary>
        private void Update()
        {
            if (!_initialized)
                return;
            
            _cooldownTimer -= Time.deltaTime;
            if (_cooldownTimer <= 0)
            {
                UpdateCooldown(10);
                _cooldownTimer = 10;
            }
        }

        private void OnDestroy()
        {
            // Unsubscribes from the player's movement event, which Initialize subscribed to.
            GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.PlayerMovementController.OnCharacterMove -= OnCharacterMove;
        }
        
        /// <summary>
        /// Items still lying in the world are counted as available, so they respawn after a reload
        /// instead of being lost. Example: wood with 17 available and 3 spawned saves as 20.
        /// SaveTime is local time.
        /// </summary>
        public UnderfootResourcesSpawnSaveModel GetSaveModel()
        {
            var saveModel = new UnderfootResourcesSpawnSaveModel();
            saveModel.SaveTime = DateTime.Now;
            saveModel.RemainingAmountResources = new Dictionary<string, int>(_itemsCountAvailable);
            foreach (var spawnedItem in _spawnedItems)
            {
                if (saveModel.RemainingAmountResources.ContainsKey(spawnedItem.ItemType)) 
                    saveModel.RemainingAmountResources[spawnedItem.ItemType] += 1;
            }
            
            return saveModel;
        }

        /// <summary>
        /// Has to run after Initialize, since it reads the templates and counts built there. Saved
        /// types that are unknown here are ignored.
        /// </summary>
        public void RestoreState(SceneSaveModel sceneSaveModel)
        {
            if (sceneSaveModel.UnderfootResourcesSpawnSaveModel != null)
            {
                var saveModel = sceneSaveModel.UnderfootResourcesSpawnSaveModel;
                var elapsedTime = (DateTime.Now.Subtract(saveModel.SaveTime)).TotalSeconds;
                foreach (var pair in saveModel.RemainingAmountResources)
                {
                    if (_itemsCountAvailable.ContainsKey(pair.Key))
                    {
                        _itemsCountAvailable[pair.Key] = pair.Value;
                        // Types already at their maximum get no offline credit.
                        if (_itemsCountAvailable[pair.Key] < _templates[pair.Key].MaxSpawnCount)
                        {
                            // One unit is granted for each full cooldown that passed, capped at
                            // the maximum, and the leftover seconds are taken off the timer.
                            // Example: stone with a cooldown of 180, saved at 10, 400 seconds away
                            // gives 2 units, so 12, and the timer is reduced by 40.
                            int bonusCooldownEventsCounter = (int)(elapsedTime / _templates[pair.Key].Cooldown);
                            _cooldownData[pair.Key] -= (float) elapsedTime - bonusCooldownEventsCounter * _templates[pair.Key].Cooldown;  
                            _itemsCountAvailable[pair.Key] = Mathf.Min(_itemsCountAvailable[pair.Key] + bonusCooldownEventsCounter, _templates[pair.Key].MaxSpawnCount);
                        }
                    }
                }
            }
        }

        private void CreateTemplates()
        {
            // Registers four fixed item types, each with a MaxSpawnCount and a Cooldown.
            _templates.Add("water_bottle", new UnderfootResourceTemplate("water_bottle", 1, 600));
            _templates.Add("stone", new UnderfootResourceTemplate("stone", 15, 180));
            _templates.Add("wood", new UnderfootResourceTemplate("wood", 20, 120));
            _templates.Add("banana", new UnderfootResourceTemplate("banana", 3, 10));

            _itemsCountAvailable = new Dictionary<string, int>();
            foreach (var keyValuePair in _templates)
            {
                // Every type starts at its full count, with a full cooldown on its timer.
                _cooldownData[keyValuePair.Key] = keyValuePair.Value.Cooldown;
                _itemsCountAvailable.Add(keyValuePair.Key, keyValuePair.Value.MaxSpawnCount);
            }

            // A key snapshot, so loops that write to the dictionaries do not enumerate a
            // dictionary while it changes.
            _availableItemsKeys = new List<string>(_itemsCountAvailable.Keys);
        }
        
        private void OnCharacterMove(Vector3 moveVector)
        {
            if (!_initialized)
                return;

            // Vertical motion is ignored.
            moveVector.y = 0;
            // Subtracts the squared step length. Example: steps of 0.5 subtract 0.25 each, so
            // eight steps empty the budget of 2.
            _updateTimer -= moveVector.sqrMagnitude;
            if (_updateTimer <= 0)
            {
                // Removal runs first, so items returned to the pool give their counts back before
                // spawning.
                CheckDistanceToObjects();
                SpawnObjectIfNeeded();
                _updateTimer = 2f;
            }
        }

        /// <summary>
        /// At most one unit per type is granted per call, even if the step covers several
        /// cooldowns. A full cooldown is added back, not reset, so any overshoot carries over.
        /// </summary>
        private void UpdateCooldown(float seconds)
        {
            foreach (var key in _availableItemsKeys)
            {
                _cooldownData[key] -= seconds;
                if (_cooldownData[key] <= 0)
                {
                    _cooldownData[key] += _templates[key].Cooldown;
                    _itemsCountAvailable[key] = Mathf.Min(_itemsCountAvailable[key] + 1, _templates[key].MaxSpawnCount);
                }
            }
        }
        
        private void CheckDistanceToObjects()
        {
            // Iterates backwards because BackToPool removes entries from _spawnedItems.
            for (int i = _spawnedItems.Count - 1; i >= 0; i--)
            {
                if ((_playerViewController.CachedTransform.position - _spawnedItems[i].GetCachedTransform().position).magnitude >  _distanceToRemove)
                {
                    BackToPool(_spawnedItems[i],false);
                }
            }
        }
        
        /// <summary>
        /// Spawns at most one item per type per pass. The terrain check runs once, on the first
        /// type with units left. If it fails, nothing spawns this pass.
        /// </summary>
        private void SpawnObjectIfNeeded()
        {
            var isChecked = false;
            foreach (var key in _availableItemsKeys)
            {
                if (_itemsCountAvailable[key] > 0)
                {
                    if (!isChecked)
                    {
                        isChecked = true;
                        if (!CanSpawnObjectFrontOfPlayer())
                            return;
                    }
                    
                    var item = GetWorldItem(key);
                    item.GetCachedTransform().position = GetRandomPointFronOfPlayer();
                    _spawnedItems.Add(item);
                }
            }
        }
        
        private void BackToPool(WorldItem obj, bool decrementPoolSize)
        {
            // Unsubscribes before pushing, so a pooled item no longer reports collection here.
            obj.OnWorldItemColled -= OnWorldItemCollected;
            _poolController.Push(obj.ItemType, obj, true);

            // With false, the count is given back. With true, the unit stays spent.
            if (!decrementPoolSize)
            {
                _itemsCountAvailable[obj.ItemType] += 1;          
            }

            _spawnedItems.Remove(obj);
        }
        
        private WorldItem GetWorldItem(string type)
        {
            // The unit is spent before the item exists.
            _itemsCountAvailable[type] -= 1;
            
            var itemHolder = ItemHolderFactory.GetItem(type);
            // A pooled instance is reused when there is one. Otherwise the item's own prefab is
            // used if set, else its default spawn prefab.
            var obj = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop(type) as WorldItem;
            if (obj == null)
            {
                var prefabName = itemHolder.Item.BaseProperties.DefaultSpawnPrefab;
                if (itemHolder.Item.PrefabsProperties.Initialized && !string.IsNullOrEmpty(itemHolder.Item.PrefabsProperties.Prefab))
                {
                    prefabName = itemHolder.Item.PrefabsProperties.Prefab;
                }
                obj = AssetResourcesManager.InstantiateFromReference(prefabName).GetComponent<WorldItem>();
            }
            obj.Init(itemHolder);
            obj.OnWorldItemColled += OnWorldItemCollected;
            obj.transform.SetParent(_itemsRoot);
            return obj;
        }
        
        /// <summary>
        /// Collected items leave tracking without a pool push or a count refund, so picking one up
        /// spends that unit until the cooldown refills it.
        /// </summary>
        private void OnWorldItemCollected(WorldItem item)
        {
            item.OnWorldItemColled -= OnWorldItemCollected;
            _spawnedItems.Remove(item);
        }
        

        /// <summary>
        /// The check passes only if the terrain height is above water level at the point 40 units
        /// ahead and at the points 20 units to its left and right.
        /// </summary>
        private bool CanSpawnObjectFrontOfPlayer()
        {
            var centerPoint = _playerViewController.CachedTransform.position + _playerViewController.CachedTransform.forward.normalized * _distanceToSpawn;
            var rightPoint = centerPoint + _playerViewController.CachedTransform.right * _distanceToSpawn/2;
            var leftPoint = centerPoint - _playerViewController.CachedTransform.right * _distanceToSpawn/2;
            
            if(Terrain.activeTerrain.SampleHeight(centerPoint) > _waterLevel 
               && Terrain.activeTerrain.SampleHeight(rightPoint) > _waterLevel 
               && Terrain.activeTerrain.SampleHeight(leftPoint) > _waterLevel)
                return true;
            return false;
        }

        private Vector3 GetRandomPointFronOfPlayer()
        {
            // The point lands 20 to 40 units ahead and up to 20 units to either side, and is
            // lifted 0.1 above the sampled terrain height.
            var point = _playerViewController.CachedTransform.position + _playerViewController.CachedTransform.forward.normalized * _distanceToSpawn * Random.Range(0.5f, 1) + _playerViewController.CachedTransform.right * Random.Range(-1f, 1) * _distanceToSpawn / 2;
            point.y = Terrain.activeTerrain.SampleHeight(point) + 0.1f;
            return point;
        }

        private void CreateUnderfootRootObject()
        {
            // All spawned items are parented under this root.
            _itemsRoot = AssetResourcesManager.CreateEmptyGameObject("UnderfootRoot").transform;
        }
    }
}
