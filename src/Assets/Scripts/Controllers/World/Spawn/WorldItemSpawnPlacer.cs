/*
 * Stands for one resource item at a fixed spot inside a spawn zone. It keeps the position, item
 * name and a collected flag that survive in a save model, and shows or hides the real item as its
 * space cluster turns active or inactive. Collection through the item's event marks the placer
 * collected, so it never spawns again.
 */
using Controllers.World.Base;
using Controllers.World.SpacePartitioning;
using Models;
using Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Controllers.World.Spawn
{
	public class WorldItemSpawnPlacer : ISpawnPlacer
	{
		public GameSpaceCluster OwnerCluster;

		public Vector3 Position;
		
		public string ItemName;
		
		public bool IsCollected;
		
		public GameObject RootObject;
		
		private ResourcePlacerSaveModel _saveModel;

		private WorldItem _spawnedItem;
		
		/// <summary>
		/// A saved placer restores its state from the model, while a new placer gets its save model
		/// from InitSaveModel; GetSaveModel needs one or the other first.
		/// </summary>
		public WorldItemSpawnPlacer(PlacerBaseSaveModel saveModel = null)
		{
			_saveModel = saveModel as ResourcePlacerSaveModel;
			
			if (_saveModel != null)
			{
				IsCollected = _saveModel.PlacerEmpty;
				Position = _saveModel.Position;
				ItemName = _saveModel.ObjectName;
			}
		}
		
		public void InitSaveModel()
		{
			_saveModel = new ResourcePlacerSaveModel();
			
			_saveModel.PlacerEmpty = false;
			_saveModel.Position = Position;
			_saveModel.ObjectName = ItemName;
		}
		
		public ResourcePlacerSaveModel GetSaveModel()
		{
			_saveModel.PlacerEmpty = IsCollected;
			return _saveModel;
		}

		public void SpawnObject()
		{
			// A collected placer never respawns.
			if(IsCollected)
				return;
			
			var item = FactoryManager.ItemHolderFactory.GetItem(ItemName, 1, 1f);

			// A pooled instance is reused if present; otherwise the item's configured prefab, or
			// failing that its default spawn prefab, is instantiated.
			_spawnedItem = GameManager.Instance.DataManager.MainGameLogic.LevelManager
				.ObjectPoolController.Pop(ItemName) as WorldItem;
			
			if (_spawnedItem == null)
			{
				var prefabName = item.Item.BaseProperties.DefaultSpawnPrefab;
						
				if (item.Item.PrefabsProperties.Initialized && !string.IsNullOrEmpty(item.Item.PrefabsProperties.Prefab))
				{
					prefabName = item.Item.PrefabsProperties.Prefab;
				}

				_spawnedItem = AssetResourcesManager.InstantiateFromReference(prefabName).GetComponent<WorldItem>();
			}
					
			_spawnedItem.Init(item);
			
			_spawnedItem.GetCachedTransform().parent = RootObject.transform;
			_spawnedItem.GetCachedTransform().position = Position;
			_spawnedItem.OnWorldItemColled += OnObjectCollected;
		}
		
		public void RemoveObject()
		{
			if (_spawnedItem != null)
			{
				_spawnedItem.OnWorldItemColled -= OnObjectCollected;

				GameManager.Instance.DataManager.MainGameLogic.LevelManager
					.ObjectPoolController.Push(ItemName, _spawnedItem, false);
				
				_spawnedItem = null;
			}
		}
		
		public void ManualUpdate(float timeDelta)
		{
		}

		public Vector3 GetPosition()
		{
			return Position;
		}
		
		public void UpdateOwnerCluster()
		{
			// Registration is redone only when there is no owner cluster or the position has left
			// it; this also covers first-time setup.
			if (OwnerCluster == null || !OwnerCluster.IsPointInside(Position))
			{
				if (OwnerCluster != null)
					OwnerCluster.RemovePlacer(this);

				OwnerCluster = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.FastClusterSearch(Position);
				OwnerCluster.AddPlacer(this);
				
				// The item exists only while its cluster is active.
				if (!OwnerCluster.IsActive)
				{
					RemoveObject();
				}
				else if (_spawnedItem == null)
				{
					SpawnObject();
				}
			}
		}

		private void OnObjectCollected(WorldItem item)
		{
			// The flag is set before the item is removed so GetSaveModel and SpawnObject see the
			// placer as spent.
			IsCollected = true;
			RemoveObject();
		}
	}
}
