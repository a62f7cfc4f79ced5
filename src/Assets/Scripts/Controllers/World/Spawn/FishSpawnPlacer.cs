/*
 * Handles fish the same way the creature placer handles creatures: each placer remembers a spawn
 * position and saved health, takes a FishController from the object pool when its cluster is
 * active and returns it when the cluster is not. UpdateOwnerCluster moves the placer between
 * clusters and triggers spawn or removal. ManualUpdate drives the fish and every five seconds
 * copies its position back, so the cluster check follows it. The fish gets a back reference to
 * this placer, and IsFishAliveAndFree and GetSpawnedFishController let other code inspect the
 * current fish.
 */
using Controllers.World.SpacePartitioning;
using Controllers.World.Underwater;
using Models;
using Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Controllers.World.Spawn
{
    public class FishSpawnPlacer : ISpawnPlacer
    {
        public GameSpaceCluster OwnerCluster;
        public FishSpawnZone SpawnZone;

        public Vector3 Position;
        public bool IsKilled;
        public bool IsEnabled;
        public GameObject RootObject;
        
        private LifeFormPlacerSaveModel _saveModel;
        private FishController _spawnedController;
        private float _timer = 5f;
        
        public FishSpawnPlacer(PlacerBaseSaveModel saveModel = null)
        {
            // Other save model types yield null here, so InitSaveModel has to supply one before
            // SpawnObject reads Health.
            _saveModel = saveModel as LifeFormPlacerSaveModel;

            if (_saveModel != null)
            {
                IsKilled = _saveModel.PlacerEmpty;
                Position = _saveModel.Position;
            }
        }
        
        public void InitSaveModel()
        {
            _saveModel = new LifeFormPlacerSaveModel();
            _saveModel.PlacerEmpty = false;
            _saveModel.Position = Position;
            // New fish placers start with 8 health and the name "Fish"; the constructor reads back
            // only the empty flag and the position.
            _saveModel.Health = 8f;
            _saveModel.ObjectName = "Fish";
        }
        
        public LifeFormPlacerSaveModel GetSaveModel()
        {
            if (_spawnedController != null)
            {
                // Death and health are refreshed only while a fish is spawned; otherwise the
                // values stored by RemoveObject are written.
                IsKilled = _spawnedController.IsDead;
                _saveModel.Health = _spawnedController.GetCurrentHp();
            }
            
            _saveModel.PlacerEmpty = IsKilled;
            return _saveModel;
        }
        
        public void SpawnObject()
        {
            if (SpawnZone != null && !IsKilled)
            {
                _spawnedController = GetFish();
                
                _spawnedController.SpawnZone = SpawnZone;
                _spawnedController.SetPosition(Position);
                _spawnedController.CachedTransform.parent = RootObject.transform;
                _spawnedController.SetCurrentHp(_saveModel.Health);
                // Back link from the fish to its placer, set on every spawn because pooled fish
                // are shared by all fish placers.
                _spawnedController.CurrentSpawnPlacer = this;
            }
        }

        public void RemoveObject()
        {
            if(_spawnedController != null)
            {
                IsKilled = _spawnedController.IsDead;
                _saveModel.Health = _spawnedController.GetCurrentHp();
                
                // Every fish goes back under the "fish_prefab" key, which GetFish also pops from.
                PushToPull("fish_prefab", _spawnedController);
                _spawnedController = null;
            }
        }
        
        public void ManualUpdate(float timeDelta)
        {
            if (_spawnedController != null)
            {
                _spawnedController.ManualUpdate(timeDelta);
                
                _timer -= timeDelta;

                // Every 5 seconds of accumulated time the placer takes the fish's current
                // position, so UpdateOwnerCluster tests where the fish has swum to.
                if (_timer < 0)
                {
                    Position = _spawnedController.CachedTransform.position;
                    UpdateOwnerCluster();
                    _timer = 5f;
                }
            }
        }
        
        public Vector3 GetPosition()
        {
            return Position;
        }
        
        public void UpdateOwnerCluster()
        {
            // Skipped entirely while the position is still inside the owning cluster.
            if (OwnerCluster == null || !OwnerCluster.IsPointInside(Position))
            {
                if(OwnerCluster != null)
                    OwnerCluster.RemovePlacer(this);
                
                OwnerCluster = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.FastClusterSearch(Position);
                OwnerCluster.AddPlacer(this);

                // In an inactive cluster the fish is pooled and its state saved; in an active one
                // a missing fish is spawned, subject to the killed check in SpawnObject.
                if (!OwnerCluster.IsActive)
                {
                    RemoveObject();
                }
                else if(_spawnedController == null)
                {
                    SpawnObject();
                }
            }
        }

        public bool IsFishAliveAndFree()
        {
            // True only when a fish exists and IsJustMoving reports it is doing nothing but
            // moving.
            return _spawnedController != null && _spawnedController.IsJustMoving();
        }

        public FishController GetSpawnedFishController()
        {
            return _spawnedController;
        }

        private FishController GetFish()
        {
            var fish_controller =
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop("fish_prefab") as FishController;

            if (fish_controller == null)
            {
                fish_controller =
                    AssetResourcesManager.InstantiateFromReference(Random.Range(0, 100) <= 50 ? "fish_2_prefab" : "fish_prefab")
                        .GetComponent<FishController>();
                // Only newly instantiated fish are initialized; pooled ones are returned as they
                // are.
                fish_controller.Initialize(GameManager.Instance);  
            }

            return fish_controller;
        }
        
        private void PushToPull(string key, IPoolObject obj)
        {
            GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Push(key, obj);
        }
    }
}
