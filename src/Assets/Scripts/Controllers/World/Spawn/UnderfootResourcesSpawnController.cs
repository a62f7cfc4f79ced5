/*
 * Spawns loose pickup items such as stones and wood in front of the walking player, and limits
 * each kind by a regrowing stock. Each kind has an available count and a cooldown. A timer in
 * Update regrows the stock, while movement events trigger culling of far items and spawning of new
 * ones, each spawn taking one unit of stock. Items come from and return to the shared object pool.
 * Save and restore carry the stock across sessions and add regrowth for real time that passed
 * meanwhile.
 */
using System;
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.World.Base;
using Models;
using Models.SaveModels;
using Models.SaveModels.SpawnZone;
using UI.GameUi.GameInventory;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Controllers.World.Spawn
{
	public class UnderfootResourcesSpawnController : MonoBehaviour
	{
		private PlayerViewController _playerViewController;

		private ObjectPoolController _poolController;
		
		/// <summary>
		/// Starts at 60 so the first regrowth tick comes a minute after start-up; after that Update
		/// ticks every 10 seconds.
		/// </summary>
		private float _cooldownTimer = 60f;

		/// <summary>
		/// Counts down by squared horizontal movement per move event, not by elapsed time; starting
		/// at 0, the first move triggers a spawn check.
		/// </summary>
		private float _updateTimer;
		
		/// <summary>
		/// Seconds left until each kind regrows one unit; it may go negative before UpdateCooldown
		/// adds a full cooldown back.
		/// </summary>
		private Dictionary<string, float> _cooldownData = new Dictionary<string, float>();
		
		/// <summary>
		/// Units of each kind that may still be spawned; created in CreateTemplates, so Initialize
		/// must run before RestoreState or GetSaveModel.
		/// </summary>
		private Dictionary<string, int> _itemsCountAvailable;

		private List<string> _availableItemsKeys;

		/// <summary>
		/// Items currently placed on the map, which are not counted in the available stock.
		/// </summary>
		private List<WorldItem> _spawnedItems = new List<WorldItem>();

		private Dictionary<string, UnderfootResourceTemplate> _templates  = new Dictionary<string, UnderfootResourceTemplate>();
		
		private Transform _itemsRoot;

		private const float _waterLevel = 5f;
		
		/// <summary>
		/// 50 units squared, compared against each item's squared distance to the player.
		/// </summary>
		private const float _sqrDistanceToRemove = 50f * 50f;

		/// <summary>
		/// Distance ahead of the player that bounds the spawn area; half of it gives the sideways
		/// spread.
		/// </summary>
		private const float _distanceToSpawn = 40f;
		
		private bool _initialized;
		
		public void Initialize()
		{
			// Template setup, the move subscription and the initialized flag follow the root
			// creation; Update and OnCharacterMove do nothing until the flag is set.
			CreateUnderfootRootObject();
			
			_playerViewController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
			_poolController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController;

			GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.PlayerMovementController.OnCharacterMove += OnCharacterMove;
			
			CreateTemplates();
			
			_initialized = true;
		}
		
		private void Update()
		{
			if(!_initialized)
				return;
			
			_cooldownTimer -= Time.deltaTime;

			if (_cooldownTimer <= 0)
			{
				// Each tick takes a fixed 10 seconds off every cooldown, whatever the frame
				// timing.
				UpdateCooldown(10f);
				_cooldownTimer = 10f;
			}
		}

		private void OnDestroy()
		{
			GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.PlayerMovementController.OnCharacterMove -= OnCharacterMove;
		}
		
		public UnderfootResourcesSpawnSaveModel GetSaveModel()
		{
			var saveModel = new UnderfootResourcesSpawnSaveModel();
			
			saveModel.SaveTime = DateTime.Now;

			// Items still lying on the map are added back into the saved stock because the items
			// themselves are not saved; for example 10 available stones plus 3 on the ground save
			// as 13.
			saveModel.RemainingAmountResources = new Dictionary<string, int>(_itemsCountAvailable);
			
			foreach (var spawnedItem in _spawnedItems)
			{
				if (saveModel.RemainingAmountResources.ContainsKey(spawnedItem.ItemType))
				{
					saveModel.RemainingAmountResources[spawnedItem.ItemType] += 1;
				}
			}

			return saveModel;
		}

		public void RestoreState(SceneSaveModel sceneSaveModel)
		{
			if (sceneSaveModel.UnderfootResourcesSpawnSaveModel != null)
			{
				var underfootResourcesSpawnSaveModel = sceneSaveModel.UnderfootResourcesSpawnSaveModel;

				// Wall-clock time since the save drives offline regrowth.
				var secondsPassed = (DateTime.Now.Subtract(underfootResourcesSpawnSaveModel.SaveTime)).TotalSeconds;
				
				foreach (var resource in underfootResourcesSpawnSaveModel.RemainingAmountResources)
				{
					if (_itemsCountAvailable.ContainsKey(resource.Key))
					{
						_itemsCountAvailable[resource.Key] = resource.Value;

						// Regrowth only applies to kinds below their maximum.
						if (_itemsCountAvailable[resource.Key] < _templates[resource.Key].MaxSpawnCount)
						{
							// Whole cooldowns elapsed become units, and the leftover seconds are
							// taken off the running cooldown; for stone at 180 s and 400 s passed,
							// 2 units are added, 40 s are removed from its cooldown, and the total
							// is capped at 15.
							var itemsToSpawn = (int) (secondsPassed / _templates[resource.Key].Cooldown);
							_cooldownData[resource.Key] -= (float)secondsPassed - itemsToSpawn * _templates[resource.Key].Cooldown;
							_itemsCountAvailable[resource.Key] = Mathf.Min(_itemsCountAvailable[resource.Key] + itemsToSpawn, 
								_templates[resource.Key].MaxSpawnCount);
						}
					}
				}
			}
		}
		
		public void ManualDestroy()
		{
			if (_itemsRoot != null)
			{
				// The root holds every spawned item, so destroying it removes them together with
				// this controller.
				Destroy(_itemsRoot.gameObject);
			}
			
			Destroy(gameObject);
		}

		private void CreateTemplates()
		{
			// The maximum counts and the cooldowns in seconds are fixed here; each kind starts at
			// full stock with a full cooldown.
			_templates.Add("water_bottle", new UnderfootResourceTemplate("water_bottle", 1, 600f));
			_templates.Add("stone", new UnderfootResourceTemplate("stone", 15, 180f));
			_templates.Add("wood", new UnderfootResourceTemplate("wood", 20, 120f));
			_templates.Add("banana", new UnderfootResourceTemplate("banana", 3, 10f));
			
			_itemsCountAvailable = new Dictionary<string, int>();
			
			foreach (var template in _templates)
			{
				_cooldownData[template.Key] = template.Value.Cooldown;
				_itemsCountAvailable.Add(template.Key, template.Value.MaxSpawnCount);
			}

			// A key snapshot lets the loops write to the dictionaries while they walk the keys.
			_availableItemsKeys = new List<string>(_itemsCountAvailable.Keys);
		}
		
		private void OnCharacterMove(Vector3 moveVector)
		{
			if(!_initialized)
				return;
			
			// Vertical motion is ignored, so jumping or falling does not advance the check.
			moveVector.y = 0;
			
			_updateTimer -= moveVector.sqrMagnitude;

			if (_updateTimer <= 0)
			{
				CheckDistanceToObjects();

				SpawnObjectIfNeeded();
				
				// After a check about two squared units of movement must pass before the next;
				// moves of 0.5 units each take eight events to get there.
				_updateTimer = 2;
			}
		}

		private void UpdateCooldown(float seconds)
		{
			foreach (var availableItemName in _availableItemsKeys)
			{
				_cooldownData[availableItemName] -= seconds;

				if (_cooldownData[availableItemName] <= 0)
				{
					// Adding a full cooldown rather than resetting keeps any overshoot below zero.
					_cooldownData[availableItemName] += _templates[availableItemName].Cooldown;

					var countOnMap = 0;

					foreach (var spawnedItem in _spawnedItems)
					{
						if (spawnedItem.ItemType == availableItemName)
						{
							countOnMap++;
						}
					}
					
					// Items lying on the map count against the maximum; a banana with 1 available
					// and 2 on the map is already at its maximum of 3, so no unit is added.
					if(_itemsCountAvailable[availableItemName] + countOnMap < _templates[availableItemName].MaxSpawnCount)
						_itemsCountAvailable[availableItemName]++;
				}
			}
		}
		
		private void CheckDistanceToObjects()
		{
			// The loop runs backwards because BackToPool removes entries from the list.
			for (int i = _spawnedItems.Count - 1; i >= 0; i--)
			{
				_spawnedItems[i].UpdateSqrDistanceToPlayer();
				
				if (_spawnedItems[i].SqrDistToPlayer > _sqrDistanceToRemove)
				{
					BackToPool(_spawnedItems[i], false);
				}
			}
		}

		private void SpawnObjectIfNeeded()
		{
			bool needToSpawn = false;
			
			// At most one item of each kind with stock is tried per call.
			foreach (var availableItemName in _availableItemsKeys)
			{
				if (_itemsCountAvailable[availableItemName] > 0)
				{
					if (!needToSpawn)
					{
						needToSpawn = true;
						
						// The water check runs once, before the first candidate kind; if it fails
						// nothing spawns this call, and with no stock at all it never runs.
						if (!CanSpawnObjectFrontOfPlayer())
						{
							return;
						}
					}
					
					var position = GetRandomPointFronOfPlayer();
					
					// A rejected point consumes no stock, because GetWorldItem is only reached on
					// success.
					if (CanSpawnInPoint(position))
					{
						var item = GetWorldItem(availableItemName);
						
						item.GetCachedTransform().position = position;
						item.GetCachedTransform().Rotate(Vector3.up, Random.Range(0, 360));
						
						_spawnedItems.Add(item);
					}
				}
			}
		}
		
		private void BackToPool(WorldItem obj, bool decrementPoolSize)
		{
			obj.OnWorldItemColled -= OnWorldItemCollected;
			
			_poolController.Push(obj.ItemType, obj, true);

			// Culled items get their unit back up to the maximum; collected items go through
			// OnWorldItemCollected instead and are not refunded.
			if(!decrementPoolSize)
				_itemsCountAvailable[obj.ItemType] = Mathf.Min(_itemsCountAvailable[obj.ItemType] + 1, _templates[obj.ItemType].MaxSpawnCount);
			
			_spawnedItems.Remove(obj);
		}
		
		private WorldItem GetWorldItem(string type)
		{
			// Taking one unit of stock here pairs with the refund in BackToPool.
			_itemsCountAvailable[type]--;

			var item = FactoryManager.ItemHolderFactory.GetItem(type, 1, 1f);
			
			var obj = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop(type) as WorldItem;

			if (obj == null)
			{
				// A pooled instance is reused when there is one; otherwise the item's configured
				// prefab is used if set, else its default spawn prefab.
				var prefabName = item.Item.BaseProperties.DefaultSpawnPrefab;
						
				if (item.Item.PrefabsProperties.Initialized && !string.IsNullOrEmpty(item.Item.PrefabsProperties.Prefab))
				{
					prefabName = item.Item.PrefabsProperties.Prefab;
				}

				obj = AssetResourcesManager.InstantiateFromReference(prefabName).GetComponent<WorldItem>();
			}
					
			obj.Init(item);
			obj.OnWorldItemColled += OnWorldItemCollected;

			obj.transform.SetParent(_itemsRoot);

			return obj;
		}

		private void OnWorldItemCollected(WorldItem item)
		{
			item.OnWorldItemColled -= OnWorldItemCollected;
			
			// Collection only drops the item from tracking; its stock unit is consumed and returns
			// through cooldown regrowth alone.
			_spawnedItems.Remove(item);
		}
		
		private bool CanSpawnObjectFrontOfPlayer()
		{
			var frontPoint = _playerViewController.CachedTransform.position + _playerViewController.CachedTransform.forward.normalized * _distanceToSpawn;
			var leftBorderPosition = frontPoint - _playerViewController.CachedTransform.right * _distanceToSpawn / 2f;
			var rightBorderPosition = frontPoint + _playerViewController.CachedTransform.right * _distanceToSpawn / 2f;
						
			// Terrain 40 units ahead and 20 units to each side of that point must all be above the
			// water level, or no spawning happens.
			bool canSpawn = Terrain.activeTerrain.SampleHeight(frontPoint) > _waterLevel
							&& Terrain.activeTerrain.SampleHeight(leftBorderPosition) > _waterLevel
							&& Terrain.activeTerrain.SampleHeight(rightBorderPosition) > _waterLevel;
			
			return canSpawn;
		}
		
		private Vector3 GetRandomPointFronOfPlayer()
		{
			// The point lies 20 to 40 units ahead and up to 20 units to either side, then sits 0.1
			// above the terrain surface.
			var spawnPoint = _playerViewController.CachedTransform.position 
							 + _playerViewController.CachedTransform.forward.normalized * _distanceToSpawn * Random.Range(0.5f, 1f)
							 + _playerViewController.CachedTransform.right * Random.Range(-1f, 1f) * _distanceToSpawn / 2f;
			spawnPoint.y = Terrain.activeTerrain.SampleHeight(spawnPoint) + 0.1f;
			
			return spawnPoint;
		}
		
		private void CreateUnderfootRootObject()
		{
			_itemsRoot = AssetResourcesManager.CreateEmptyGameObject("UnderfootRoot").transform;
		}
		
		private bool CanSpawnInPoint(Vector3 position)
		{
			RaycastHit hitInfo;
			// The ray starts 2 units above the point and reaches 1 unit below it, so only a
			// terrain hit in that span accepts the point; rocks, buildings or no hit reject it.
			Ray ray = new Ray(position + Vector3.up * 2f, Vector3.down);
			
			if(Physics.Raycast(ray, out hitInfo, 3f))
			{
				if (hitInfo.collider is TerrainCollider)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			
			return false;
		}
	}
}
