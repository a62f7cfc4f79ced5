/*
 * Ties one animal to a point in the world and to its save record. SpawnObject takes an instance
 * from the object pool, or instantiates the template prefab, and places it. RemoveObject stores
 * the animal's health and alive state and returns it to the pool. GameSpaceManager calls these two
 * methods as the owning cluster turns on and off. While the animal is spawned, its position is
 * copied back every five seconds and the placer moves to whichever cluster now holds it.
 */
using Assets.Scripts.Controllers.Characters.LifeForm;
using Assets.Scripts.Controllers.World.SpacePartitioning;
using Assets.Scripts.Models.GameSettings;
using Assets.Scripts.Models.SaveModels.SpawnZone;
using System;
using Assets.Scripts.Models;
using Assets.Scripts.Models.FactoryManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Spawn
{
	public class AnimalSpawnPlacer : ISpawnPlacer
	{
		
#region Properties

		public GameSpaceCluster OwnerCluster;

		public AnimalsSpawnZone SpawnZone;

		public Vector3 Position;
		public AnimalType AnimalToSpawn;

		public bool IsKilled;
		public bool IsEnabled;
		public GameObject RootObject;

		#endregion

		#region Fields

		private LifeFormPlacerSaveModel _saveModel;
		private BasicLifeForm _spawnedForm;

		private float _timer = 5;

		#endregion
		
		/// <summary>
		/// When no LifeFormPlacerSaveModel is passed, the save model stays null, so InitSaveModel
		/// must run before SpawnObject or GetSaveModel, both of which read it.
		/// </summary>
		public AnimalSpawnPlacer(PlacerBaseSaveModel saveModel = null)
		{
			_saveModel = saveModel as LifeFormPlacerSaveModel;
			if (_saveModel != null)
			{
				IsKilled = _saveModel.PlacerEmpty;
				Position = _saveModel.Position;
				
				AnimalToSpawn = FactoryManager.AnimalTemplatesPool.GetAnimalTypeByString(_saveModel.ObjectName);
			}
		}
		
		public void InitSaveModel()
		{
			_saveModel = new LifeFormPlacerSaveModel(null);
			_saveModel.PlacerEmpty = false;
			_saveModel.Position = Position;
			// A fresh placer starts at the template's full health.
			_saveModel.Health = FactoryManager.AnimalTemplatesPool.GetTemplate(AnimalToSpawn).HealthPoints;
			_saveModel.ObjectName = FactoryManager.AnimalTemplatesPool.GetAnimalTypeName(AnimalToSpawn);
		}

		public LifeFormPlacerSaveModel GetSaveModel()
		{
			// Refreshes the record from the live animal first, so a save taken while the animal is
			// spawned reflects its current health and death.
			if (_spawnedForm != null)
			{
				IsKilled = !_spawnedForm.IsAlive();
				_saveModel.Health = _spawnedForm.GetCurrentHp();
			}

			_saveModel.PlacerEmpty = IsKilled;
			return _saveModel;
		}

		#region ISpawnPlacer

		public void SpawnObject()
		{
			if (SpawnZone != null)
			{
				// A killed placer never spawns again; SpawnZone and RootObject must be set before
				// this call.
				if (!IsKilled)
				{
					_spawnedForm = GetAnimalInstance(AnimalToSpawn);
					_spawnedForm.Habitat = SpawnZone;
					_spawnedForm.PlaceIn(Position);
					_spawnedForm.CachedTransform.parent = RootObject.transform;
					// Restores the health stored at the last removal, so damage survives the
					// animal leaving and re-entering the active area.
					_spawnedForm.SetCurrentHp(_saveModel.Health);
				}
			}
		}

		public void RemoveObject()
		{
			if (_spawnedForm != null)
			{
				IsKilled = !_spawnedForm.IsAlive();
				_saveModel.Health = _spawnedForm.GetCurrentHp();
				// Pushed under the template's AnimalName, the same key GetAnimalInstance pops
				// with, so instances are reused per animal kind.
				PushToPull(_spawnedForm.AnimalTemplate.AnimalName, _spawnedForm);
				_spawnedForm = null;
			}
		}
		#endregion

		public void ManualUpdate(float delta)
		{
			if (_spawnedForm != null)
			{
				_spawnedForm.ManualUpdate(delta);
				
				// Example: at a frame delta of 1/60, the position is synced about every 300
				// frames.
				_timer -= delta;
				if (_timer < 0)
				{
					Position = _spawnedForm.CachedTransform.position;
					UpdateOwnerCluster();
					_timer = 5;
				}
			}
		}

		public Vector3 GetPosition()
		{
			return Position;
		}

		public void UpdateOwnerCluster()
		{
			// Acts only when no cluster is set or the stored position has left the current one;
			// the placer is then moved from the old cluster's list to the new one.
			if (OwnerCluster == null || !OwnerCluster.IsPointInside(Position))
			{
				if (OwnerCluster != null)
				{
					OwnerCluster.RemovePlacer(this);
				}
				OwnerCluster = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.FastClusterSearch(Position);
				OwnerCluster.AddPlacer(this);
				// If the new cluster is inactive, the animal goes back to the pool; if it is
				// active and nothing is spawned, the animal is spawned there.
				if (!OwnerCluster.IsActive)
				{
					RemoveObject();
				}
				else if (_spawnedForm == null)
				{
					SpawnObject();
				}
			}
		}

		#region Animal Object Pool

		private BasicLifeForm GetAnimalInstance(AnimalType animalType)
		{
			var animalTemplate = FactoryManager.AnimalTemplatesPool.GetTemplate(animalType);

			// The pool result is cast to BasicLifeForm, and a null result, whether from an empty
			// pool or an object of another type, leads to a new instance built from the template
			// prefab.
			var animal = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop(animalTemplate.AnimalName) as BasicLifeForm;
			if (animal == null)
			{
				animal = AssetResourcesManager.InstantiateFromReference(animalTemplate.AnimalPrefab).GetComponent<BasicLifeForm>();
				animal.Init(animalTemplate);
			}

			animal.transform.parent = RootObject.transform;
			return animal;
		}

		private void PushToPull(string key, IPoolObject obj)
		{
			GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Push(key, obj);
		}

		#endregion
	}
}
