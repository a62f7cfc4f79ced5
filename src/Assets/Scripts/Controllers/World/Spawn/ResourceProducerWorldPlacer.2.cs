/*
 * Places one resource producer in the world at a fixed position and tracks it through spawning,
 * pooling and saving. UpdateOwnerCluster registers the placer with the space cluster that contains
 * its position. It spawns the object when that cluster is active and removes it when the cluster
 * is inactive. SpawnObject reuses a pooled instance or builds one from a template prefab,
 * randomizes its scale and yaw, tilts it along the terrain and restores its saved products.
 * RemoveObject records the producer's state into the save model before returning the instance to
 * the pool. A depleted placer is flagged empty and never spawns again.
 */
using UnityEngine;

using Assets.Scripts.Controllers.World.SpacePartitioning;
using Assets.Scripts.Controllers.World.Underwater;
using Assets.Scripts.Models;
using Assets.Scripts.Models.SaveModels.SpawnZone;

namespace Assets.Scripts.Controllers.World.Spawn
{
    public class ResourceProducerWorldPlacer : ISpawnPlacer
    {
        /// <summary>
        /// The cluster this placer is registered with; UpdateOwnerCluster removes it from the old
        /// cluster before adding it to a new one.
        /// </summary>
        public GameSpaceCluster OwnerCluster;

        public Vector3 Position;
        public string ProducerType;

        /// <summary>
        /// Parent
        /// </summary>
        public GameObject RootObject;

        /// <summary>
        /// Set by OnEmptyProducer; SpawnObject then returns early, and the owning zone leaves this
        /// placer out of its save.
        /// </summary>
        public bool IsEmpty;

        private ResourcePlacerSaveModel _saveModel;
        private ResourceProducer _resourceProducer;

        /// <summary>
        /// When the argument is null or not a ResourcePlacerSaveModel, the cast yields null and the
        /// fields keep their defaults, so InitSaveModel must run before the save model is read.
        /// </summary>
        public ResourceProducerWorldPlacer(PlacerBaseSaveModel saveModel = null)
        {
            _saveModel = saveModel as ResourcePlacerSaveModel;
            if (_saveModel != null)
            {
                IsEmpty = _saveModel.PlacerEmpty;
                Position = _saveModel.Position;
                ProducerType = _saveModel.ObjectName;
            }
        }

        public void InitSaveModel()
        {
            _saveModel = new ResourcePlacerSaveModel(null);
            _saveModel.PlacerEmpty = false;

            _saveModel.Position = Position;
            _saveModel.ObjectName = ProducerType;
        }

        public ResourcePlacerSaveModel GetSaveModel()
        {
            // Products are refreshed only while an instance is live; otherwise the state captured
            // by RemoveObject is kept.
            if (_resourceProducer != null)
            {
                _saveModel.Products = _resourceProducer.GetPlacerState();
            }

            _saveModel.PlacerEmpty = IsEmpty;
            return _saveModel;
        }

        public void SpawnObject()
        {
            //Hack if resource is empty
            if (IsEmpty)
            {
                return;
            }
            //=========

            ProducerTemplate resourceProducerTemplate = FactoryManager.ResourceProducerTemplatesPool.GetTemplate(ProducerType);

            _resourceProducer = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop(ProducerType) as ResourceProducer;
            if (_resourceProducer == null)
            {
                // The integer Range excludes its upper bound, so with three prefabs the index is
                // 0, 1 or 2; a single prefab always uses index 0.
                string prefabName = resourceProducerTemplate.DefaultPrefab.Count > 1 ? resourceProducerTemplate.DefaultPrefab[UnityEngine.Random.Range(0, resourceProducerTemplate.DefaultPrefab.Count)] : resourceProducerTemplate.DefaultPrefab[0];
                _resourceProducer = AssetResourcesManager.InstantiateFromReference(prefabName, null).GetComponent<ResourceProducer>();
                // Only freshly instantiated producers are initialized here; pooled ones are reused
                // as they are.
                _resourceProducer.Init();
            }

            Transform resourceTransform = _resourceProducer.GetCachedTransform();

            // Set parent
            resourceTransform.parent = RootObject.transform;


            resourceTransform.position = Position;
            // The float Range includes both ends, so the uniform scale is between 1 and 1.7.
            resourceTransform.localScale = Vector3.one * UnityEngine.Random.Range(1f, 1.7f);
            // The integer overload gives a yaw from -180 to 179 degrees.
            resourceTransform.localRotation = Quaternion.AngleAxis(UnityEngine.Random.Range(-180, 180), Vector3.up);

            // Custom rotation between 2 anchors
            Collider collider = resourceTransform.GetComponent<Collider>();
            if (collider != null)
            {
                Vector3 anchorDownRightBound = new Vector3(collider.bounds.max.x, UnityEngine.Terrain.activeTerrain.SampleHeight(collider.bounds.max), collider.bounds.max.z);
                Vector3 anchorTopLeftBound = new Vector3(collider.bounds.min.x, UnityEngine.Terrain.activeTerrain.SampleHeight(collider.bounds.min), collider.bounds.min.z);
                // Both bound corners are dropped to the terrain height, so forward points from the
                // min corner to the max corner along the slope. Assigning forward replaces the
                // random rotation set above.
                resourceTransform.forward = anchorDownRightBound - anchorTopLeftBound;
            }

            _resourceProducer.SetCurrentPlacer(this);
            // The placer is assigned before the state is restored, which gives the producer a link
            // back to this placer.
            _resourceProducer.RestoreState(_saveModel.Products);
        }

        public void RemoveObject()
        {
            if (_resourceProducer != null)
            {
                // State is captured before the instance goes back to the pool, so a later
                // SpawnObject can restore it.
                _saveModel.Products = _resourceProducer.GetPlacerState();
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Push(ProducerType, _resourceProducer);
                _resourceProducer = null;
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
            // Nothing happens while the current cluster still contains the position.
            if (OwnerCluster == null || !OwnerCluster.IsPointInside(Position))
            {
                if (OwnerCluster != null)
                {
                    OwnerCluster.RemovePlacer(this);
                }

                OwnerCluster = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.FastClusterSearch(Position);
                OwnerCluster.AddPlacer(this);

                // An inactive cluster hides the object. An active one spawns it only if it is not
                // empty and not already spawned.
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
            _saveModel.PlacerEmpty = IsEmpty;

            // PlayDestroyVfx runs on the live instance, so needHide requires the producer to be
            // spawned. With false, the flag is set but the object stays in the scene.
            if (needHide)
            {
                _resourceProducer.PlayDestroyVfx();
                RemoveObject();
            }
        }
    }
}
