/*
 * Places one resource producer at a fixed world position and keeps what it holds across saves. The
 * placer stores the producer type, the position and an empty flag, and creates a pooled or newly
 * instantiated ResourceProducer only while its spatial cluster is active. UpdateOwnerCluster moves
 * it between clusters and spawns or removes the producer. RemoveObject and GetSaveModel copy the
 * producer's state into the save model, and SpawnObject restores it. Once OnEmptyProducer runs,
 * the placer never spawns again and the owning zone leaves it out of saves.
 */
using Controllers.World.SpacePartitioning;
using Models;
using Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Controllers.World.Spawn
{
    public class ResourceProducerWorldPlacer : ISpawnPlacer
    {
        public GameSpaceCluster OwnerCluster;

        public Vector3 Position;
        public string ProducerType;
        public GameObject RootObject;
        public bool IsEmpty;

        private ResourcePlacerSaveModel _saveModel;
        private ResourceProducer _resourceProducer;

        public ResourceProducerWorldPlacer(PlacerBaseSaveModel saveModel = null)
        {
            _saveModel = saveModel as ResourcePlacerSaveModel;

            if (_saveModel != null)
            {
                // Restores the empty flag, position and type name; stored products stay in the
                // save model until SpawnObject restores them.
                IsEmpty = _saveModel.PlacerEmpty;
                Position = _saveModel.Position;
                ProducerType = _saveModel.ObjectName;
            }
        }

        public void InitSaveModel()
        {
            _saveModel = new ResourcePlacerSaveModel();
            _saveModel.PlacerEmpty = false;
            _saveModel.Position = Position;
            _saveModel.ObjectName = ProducerType;
        }

        public ResourcePlacerSaveModel GetSaveModel()
        {
            if (_resourceProducer != null)
            {
                _saveModel.Products = _resourceProducer.GetPlacerState();
            }

            _saveModel.PlacerEmpty = IsEmpty;
            return _saveModel;
        }

        public void SpawnObject()
        {
            // An emptied placer stays invisible; UpdateOwnerCluster repeats the same check.
            if (IsEmpty)
            {
                return;
            }

            var producerData = FactoryManager.ResourceProducerTemplatesPool.GetTemplate(ProducerType);

            // Unknown producer types spawn nothing.
            if (producerData == null)
            {
                return;
            }
            
            _resourceProducer =
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop(ProducerType) as ResourceProducer;

            if (_resourceProducer == null)
            {
                // With one prefab the first is used; with several, integer Range picks any index
                // from 0 to Count-1.
                string prefabReference = producerData.DefaultPrefab.Count <= 1 
                    ? producerData.DefaultPrefab[0] 
                    : producerData.DefaultPrefab[Random.Range(0, producerData.DefaultPrefab.Count)];
                _resourceProducer = AssetResourcesManager.InstantiateFromReference(prefabReference).GetComponent<ResourceProducer>();
                _resourceProducer.Initialize();
            }
            
            var resourceProducerTransform = _resourceProducer.GetCachedTransform();

            resourceProducerTransform.parent = RootObject.transform;
            resourceProducerTransform.position = Position;
            // Each spawn gets a new random size between 1 and 1.7 and a random yaw of -180 to 179
            // degrees, so the look can change between respawns.
            resourceProducerTransform.localScale = Vector3.one * Random.Range(1f, 1.7f);
            resourceProducerTransform.localRotation = Quaternion.AngleAxis(Random.Range(-180, 180), Vector3.up);

            var collider = resourceProducerTransform.GetComponent<Collider>();

            if (collider != null)
            {
                // Samples the terrain height under the two bound corners to tilt the producer
                // along the slope; for example, a min corner at height 10 and a max corner at
                // height 12, two units apart in x and z, gives forward (2, 2, 2).
                var max = new Vector3(collider.bounds.max.x, Terrain.activeTerrain.SampleHeight(collider.bounds.max), collider.bounds.max.z);
                var min = new Vector3(collider.bounds.min.x, Terrain.activeTerrain.SampleHeight(collider.bounds.min), collider.bounds.min.z);

                resourceProducerTransform.forward = max - min;
            }

            // Links the producer to this placer before restoring the saved products into it.
            _resourceProducer.SetCurrentPlacer(this);
            _resourceProducer.RestoreState(_saveModel.Products);
        }

        public void RemoveObject()
        {
            if (_resourceProducer != null)
            {
                // State is captured before pooling because the pooled instance can later be popped
                // by another placer of the same type.
                _saveModel.Products = _resourceProducer.GetPlacerState();
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Push(ProducerType, _resourceProducer);
                _resourceProducer = null;
            }
        }

        /// <summary>
        /// Producers never move, so their cluster is re-checked only when UpdateOwnerCluster is
        /// called from outside.
        /// </summary>
        public void ManualUpdate(float timeDelta)
        {
        }

        public Vector3 GetPosition()
        {
            return Position;
        }

        public void UpdateOwnerCluster()
        {
            if (OwnerCluster == null || !OwnerCluster.IsPointInside(Position))
            {
                if (OwnerCluster != null)
                    OwnerCluster.RemovePlacer(this);

                OwnerCluster =
                    GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager
                        .GameSpaceManager.FastClusterSearch(Position);
                OwnerCluster.AddPlacer(this);

                if (!OwnerCluster.IsActive)
                {
                    RemoveObject();
                }
                else if (!IsEmpty && _resourceProducer == null)
                {
                    SpawnObject();
                }
            }
        }

        public void OnEmptyProducer(bool needHide)
        {
            IsEmpty = true;
            // The save model is updated at once, so the flag is recorded even if GetSaveModel is
            // never called again.
            _saveModel.PlacerEmpty = IsEmpty;

            // With needHide false the producer stays in the world until its cluster deactivates,
            // and it is never spawned again after that.
            if (needHide)
            {
                _resourceProducer.PlayDestroyVfx();
                RemoveObject();
            }
        }
    }
}
