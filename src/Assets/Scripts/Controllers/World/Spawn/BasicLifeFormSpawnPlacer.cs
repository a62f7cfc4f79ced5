/*
 * Keeps one creature spawn point alive across the world's spatial clusters: a placer holds the
 * spawn position, the creature type and its saved health, and takes a BasicLifeForm from the
 * object pool only while its cluster is active. UpdateOwnerCluster is the hinge: when the position
 * leaves the current cluster it moves the placer to a new one and then either returns the creature
 * to the pool or spawns it. While a creature is spawned, ManualUpdate drives it and every
 * RefreshDelay seconds copies its position back, so a wandering creature carries its placer into
 * new clusters. Health and the killed flag pass between the live creature and the save model on
 * removal and on save.
 */
using Controllers.Characters.LifeForm;
using Controllers.World.SpacePartitioning;
using Models;
using Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Controllers.World.Spawn
{
    public class BasicLifeFormSpawnPlacer : ISpawnPlacer
    {
        /// <summary>
        /// Seconds between position syncs in ManualUpdate; with 5, a creature updated 60 times a
        /// second is re-checked about every 300 updates.
        /// </summary>
        private const float RefreshDelay = 5f;
        
        public GameSpaceCluster OwnerCluster;
        public BasicLifeFormsSpawnZone SpawnZone;

        public Vector3 Position;
        public BasicLifeFormType BasicLifeFormToSpawn;
        public bool IsKilled;
        public bool IsEnabled;
        public GameObject RootObject;
        
        private LifeFormPlacerSaveModel _saveModel;
        private BasicLifeForm _spawnedForm;
        private float _timer = RefreshDelay;

        public BasicLifeFormSpawnPlacer(PlacerBaseSaveModel saveModel = null)
        {
            // A save model of any other type becomes null here and leaves the fields at their
            // defaults, so SpawnObject then has no save model to read Health from until
            // InitSaveModel runs.
            _saveModel = saveModel as LifeFormPlacerSaveModel;

            if (_saveModel != null)
            {
                IsKilled = _saveModel.PlacerEmpty;
                Position = _saveModel.Position;
                // The type is recovered from the saved name string, the reverse of the
                // GetAnimalTypeName call in InitSaveModel.
                BasicLifeFormToSpawn = FactoryManager.BasicLifeFormTemplatesPool.GetAnimalTypeByString(_saveModel.ObjectName);
            }
        }

        public void InitSaveModel()
        {
            _saveModel = new LifeFormPlacerSaveModel();
            _saveModel.PlacerEmpty = false;
            _saveModel.Position = Position;
            // A fresh placer starts with the template's full health, which SpawnObject later
            // applies to the creature.
            _saveModel.Health = FactoryManager.BasicLifeFormTemplatesPool.GetTemplate(BasicLifeFormToSpawn).HealthPoints;
            _saveModel.ObjectName = FactoryManager.BasicLifeFormTemplatesPool.GetAnimalTypeName(BasicLifeFormToSpawn);
        }

        public LifeFormPlacerSaveModel GetSaveModel()
        {
            // Only a spawned creature refreshes the flag and health; while despawned, the values
            // captured in RemoveObject are the ones saved.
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
            // A placer marked killed never spawns again, and a null SpawnZone also blocks
            // spawning.
            if (SpawnZone != null && !IsKilled)
            {
                _spawnedForm = GetBasicLifeFormInstance(BasicLifeFormToSpawn);

                _spawnedForm.Habitat = SpawnZone;
                _spawnedForm.PlaceIn(Position);
                _spawnedForm.NavigationAgent.CachedTransform.parent = RootObject.transform;
                // Restores saved health, so a creature that was hurt, pooled and respawned keeps
                // its damage.
                _spawnedForm.SetCurrentHp(_saveModel.Health);
                _spawnedForm.AddToTargetsPool();
            }
        }

        public void RemoveObject()
        {
            if (_spawnedForm != null)
            {
                // Taken out of the targets pool first so it is no longer listed as a target while
                // it sits in the object pool.
                _spawnedForm.RemoveFromTargetsPool();
                // Recording death here makes every later SpawnObject skip this placer.
                IsKilled = !_spawnedForm.IsAlive();
                _saveModel.Health = _spawnedForm.GetCurrentHp();
                
                // Pushed under the template's name, the same key GetBasicLifeFormInstance pops
                // with, so instances are reused per creature type.
                PushToPull(_spawnedForm.BasicLifeFormTemplate.LifeFormName, _spawnedForm);
                _spawnedForm = null;
            }
        }
     
        public void ManualUpdate(float delta)
        {
            if (_spawnedForm != null)
            {
                _spawnedForm.ManualUpdate(delta);
                _timer -= delta;

                // The timer runs only while a creature is spawned; with delta 0.016 it drops below
                // zero after 313 updates and then resets to RefreshDelay.
                if (_timer < 0)
                {
                    Position = _spawnedForm.NavigationAgent.CachedTransform.position;
                    UpdateOwnerCluster();
                    _timer = RefreshDelay;
                }
            }
        }
        
        public Vector3 GetPosition()
        {
            return Position;
        }
        
        public void UpdateOwnerCluster()
        {
            // While the position stays inside the current cluster this does nothing beyond the
            // bounds check.
            if (OwnerCluster == null || !OwnerCluster.IsPointInside(Position))
            {
                if(OwnerCluster != null)
                    OwnerCluster.RemovePlacer(this);
                
                OwnerCluster = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.FastClusterSearch(Position);
                // The placer registers with the new cluster before the active check, so it stays
                // listed even in an inactive cluster.
                OwnerCluster.AddPlacer(this);

                if (!OwnerCluster.IsActive)
                {
                    RemoveObject();
                }
                else if(_spawnedForm == null)
                {
                    SpawnObject();
                }
            }
        }
        
        private BasicLifeForm GetBasicLifeFormInstance(BasicLifeFormType basicLifeFormType)
        {
            var form = FactoryManager.BasicLifeFormTemplatesPool.GetTemplate(basicLifeFormType);
            var instance = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop(form.LifeFormName) as BasicLifeForm;
			
            // An empty pool falls back to instantiating the template's prefab; only new instances
            // get Init, and pooled ones are reused as they were left.
            if (instance == null)
            {
                instance = AssetResourcesManager.InstantiateFromReference(form.LifeFormPrefab,null).GetComponent<BasicLifeForm>();
                instance.Init(form);  
            }

            instance.transform.parent = RootObject.transform;
            return instance;
        }
        
        private void PushToPull(string key, IPoolObject obj)
        {
            GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Push(key, obj);
        }
    }
}
