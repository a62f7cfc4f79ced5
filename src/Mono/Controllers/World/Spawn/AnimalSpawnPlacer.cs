/*
 * Tracks one animal of a spawn zone, whether or not its scene object exists at the moment. The
 * placer keeps the position, the type, a killed flag and a save model holding health. SpawnObject
 * takes an instance from the object pool, or creates one from the prefab, then places it and
 * restores its health. RemoveObject records health and alive state and pushes the instance back to
 * the pool. ManualUpdate ticks the live animal and every five seconds copies its position back and
 * calls UpdateOwnerCluster, which moves the placer into the cluster that contains the point and
 * spawns or despawns the animal depending on whether that cluster is active.
 */
using Controllers;
using Controllers.Characters.LifeForm;
using Controllers.World.SpacePartitioning;
using Models;
using Models.SaveModels.SpawnZone;
using Tools;
using UnityEngine;

namespace Controllers.World.Spawn
{
    public class AnimalSpawnPlacer : ISpawnPlacer
    {
        public GameSpaceCluster OwnerCluster;
        public AnimalsSpawnZone SpawnZone;
        
        public Vector3 Position;
        
        public AnimalType AnimalToSpawn;
        public bool IsKilled;
        public bool IsEnabled;

        public GameObject RootObject;

        private LifeFormPlacerSaveModel _saveModel = null;
        private BasicLifeForm _spawnedForm;
        
        /// <summary>
        /// Seconds left until the next position sync. It only counts down while an animal is
        /// spawned and is not reset on spawn, so a partly spent interval carries over.
        /// </summary>
        private float _timer = 5.0f;
        
        public AnimalSpawnPlacer(PlacerBaseSaveModel saveModel = null)
        {
            // Any save model that is not a LifeFormPlacerSaveModel leaves _saveModel null, so
            // InitSaveModel must run before spawning, removing or saving.
            _saveModel = saveModel as LifeFormPlacerSaveModel;
            if (_saveModel != null)
            {
                IsKilled = _saveModel.PlacerEmpty;
                Position = _saveModel.Position;
                // The saved name is mapped back to the animal type, matching GetAnimalTypeName in
                // InitSaveModel.
                AnimalToSpawn = FactoryManager.AnimalTemplatesPool.GetAnimalTypeByString(_saveModel.ObjectName);
            }
        }

        public void InitSaveModel()
        {
            _saveModel = new LifeFormPlacerSaveModel();
            _saveModel.PlacerEmpty = false;
            _saveModel.Position = Position;
            // A fresh model starts at the template's full health, which SpawnObject then applies
            // to the first instance.
            _saveModel.Health = FactoryManager.AnimalTemplatesPool.GetTemplate(AnimalToSpawn).HealthPoints;
            _saveModel.ObjectName = FactoryManager.AnimalTemplatesPool.GetAnimalTypeName(AnimalToSpawn);
        }

        public LifeFormPlacerSaveModel GetSaveModel()
        {
            // With no live instance, the killed flag and health stay as RemoveObject last recorded
            // them.
            if (_spawnedForm != null)
            {
                IsKilled = !_spawnedForm.IsAlive();
                _saveModel.Health = _spawnedForm.GetCurrentHp();
            }
            _saveModel.PlacerEmpty = IsKilled;
            return _saveModel;
        }

        public void SpawnObject()
        {
            if (SpawnZone != null && !IsKilled)
            {
                _spawnedForm = GetAnimalInstance(AnimalToSpawn);
                _spawnedForm.Habitat = SpawnZone;
                _spawnedForm.PlaceIn(Position);
                _spawnedForm.CachedTransform.parent = RootObject.transform;
                // Health comes from the save model, so damage survives a despawn and respawn.
                _spawnedForm.SetCurrentHp(_saveModel.Health);
            }
        }

        public void RemoveObject()
        {
            if (_spawnedForm != null)
            {
                IsKilled = !_spawnedForm.IsAlive();
                _saveModel.Health = _spawnedForm.GetCurrentHp();
                // Pooled under the template's AnimalName, the same key GetAnimalInstance pops
                // with.
                PushToPull(_spawnedForm.AnimalTemplate.AnimalName, _spawnedForm);
                _spawnedForm = null;
            }
        }
        public void ManualUpdate(float delta)
        {
            if (_spawnedForm != null)
            {
                _spawnedForm.ManualUpdate(delta);
                _timer -= delta;
                // The test is strictly below zero. With a delta of 0.1, the timer goes from 5 to
                // about -0.1 on the 51st tick.
                if (_timer < 0)
                {
                    Position = _spawnedForm.CachedTransform.position;
                    UpdateOwnerCluster();
                    _timer = 5.0f;
                }
            }
        }


        public Vector3 GetPosition()
        {
            return Position;
        }

        public void UpdateOwnerCluster()
        {
            // Nothing happens while the position stays inside the current cluster.
            if (OwnerCluster == null || !OwnerCluster.IsPointInside(Position))
            {
                if (OwnerCluster != null)
                    OwnerCluster.RemovePlacer(this);

                // The result is used without a null check, so Position must fall inside a cluster
                // this search finds.
                OwnerCluster = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.FastClusterSearch(Position);
                OwnerCluster.AddPlacer(this);
                // An inactive cluster despawns the animal and keeps its health. An active one
                // spawns it only if no instance exists yet.
                if (!OwnerCluster.IsActive)
                    RemoveObject();
                else if (_spawnedForm == null)
                    SpawnObject();
                
            }
        }



        private BasicLifeForm GetAnimalInstance(AnimalType animalType)
        {
            var animalTemplate = FactoryManager.AnimalTemplatesPool.GetTemplate(animalType);
            var basicLifeForm = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop(animalTemplate.AnimalName) as BasicLifeForm;
                
            // On a pool miss, a new instance is created and initialised with the template. Pooled
            // instances are returned as they are.
            if (basicLifeForm == null)
            {
                basicLifeForm =  AssetResourcesManager.InstantiateFromReference(animalTemplate.AnimalPrefab).GetComponent<BasicLifeForm>();
                basicLifeForm.Init(animalTemplate);
            }
            
            basicLifeForm.transform.parent = RootObject.transform;
            return basicLifeForm;
        }
        
        private void PushToPull(string key, IPoolObject obj)
        {
            GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Push(key, obj, false);
        }

    }
}
