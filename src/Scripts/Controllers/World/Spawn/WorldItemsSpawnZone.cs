/*
 * Fills a triangulated zone with item placers at random points and persists them. Each placer
 * holds one item's position, type and collected flag. It registers itself in the space cluster
 * that contains its position, and spawns or pools its item depending on whether that cluster is
 * active. The zone either rolls new placers or rebuilds them from a save model. The save is used
 * only while it is younger than the cooldown. Only uncollected placers are saved. Init has to run
 * before SpawnDefault or SetModel, which use the placer list and the zone API.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.SpacePartitioning;
using Assets.Scripts.Controllers.ZoneSystem.ZoneApi;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Items.DataConfigs.ItemConfigs.Base;
using Assets.Scripts.Models.Items.DataConfigs.ItemConfigs.Resources.Collectable;
using Assets.Scripts.Models.Items.DataConfigs.ItemConfigs.Resources.Collectable.Tools;
using Assets.Scripts.Models.Serialization;
using Assets.Scripts.Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Spawn
{
    /// <summary>
    /// One spawn slot. It records where an item goes and whether it was collected, keeps its own
    /// save model, and tracks the live item it spawned.
    /// </summary>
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
        /// A ResourcePlacerSaveModel restores the collected flag, position and name. Any other
        /// model, or none, leaves _saveModel null, so InitSaveModel must run before GetSaveModel.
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

        /// <summary>
        /// Placers created fresh need this before GetSaveModel, which writes into _saveModel.
        /// Position and ItemName must already be set.
        /// </summary>
        public void InitSaveModel()
        {
            _saveModel = new ResourcePlacerSaveModel();
            _saveModel.PlacerEmpty = false;
            _saveModel.Position = Position;
            _saveModel.ObjectName = ItemName;
        }
        
        /// <summary>
        /// Writes the current collected flag into the stored model and returns that same instance.
        /// </summary>
        public ResourcePlacerSaveModel GetSaveModel()
        {
            _saveModel.PlacerEmpty = IsCollected;
            return _saveModel;
        }

        /// <summary>
        /// A collected slot never respawns. RootObject must be set first, because the item is
        /// parented to it.
        /// </summary>
        public void SpawnObject()
        {
            if (IsCollected)
                return;

            var itemHolder = ItemHolderFactory.GetItem(ItemName);

            _spawnedItem = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop(ItemName) as WorldItem;
            if (_spawnedItem == null)
            {
                var prefabName = itemHolder.Item.BaseProperties.DefaultSpawnPrefab;
                if (itemHolder.Item.PrefabsProperties.Initialized && !string.IsNullOrEmpty(itemHolder.Item.PrefabsProperties.Prefab))
                {
                    prefabName = itemHolder.Item.PrefabsProperties.Prefab;
                }
                _spawnedItem = AssetResourcesManager.InstantiateFromReference(prefabName).GetComponent<WorldItem>();
            }
            _spawnedItem.Init(itemHolder);
            _spawnedItem.GetCachedTransform().parent = RootObject.transform;
            _spawnedItem.GetCachedTransform().position = Position;
            _spawnedItem.OnWorldItemColled += OnObjectCollected;
        }

        /// <summary>
        /// Clearing _spawnedItem lets UpdateOwnerCluster spawn the item again later.
        /// </summary>
        public void RemoveObject()
        {
            if (_spawnedItem != null)
            {
                _spawnedItem.OnWorldItemColled -= OnObjectCollected;
                GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Push(ItemName, _spawnedItem, false);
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

        /// <summary>
        /// Acts only when the placer has no cluster or its position lies outside the current one.
        /// It then moves its registration to the cluster found for its position, pools its item if
        /// that cluster is inactive, or spawns the item if the cluster is active and nothing is
        /// spawned yet.
        /// </summary>
        public void UpdateOwnerCluster()
        {
            if (OwnerCluster == null || !OwnerCluster.IsPointInside(Position))
            {
                if (OwnerCluster != null)
                {
                    OwnerCluster.RemovePlacer(this);
                }

                OwnerCluster = GameManager.Instance.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.FastClusterSearch(Position);
                OwnerCluster.AddPlacer(this);
                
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

        /// <summary>
        /// Marks the slot collected, so it neither respawns nor gets saved, and returns the item to
        /// the pool.
        /// </summary>
        private void OnObjectCollected(WorldItem item)
        {
            IsCollected = true;
            RemoveObject();
        }
    }
    
    /// <summary>
    /// RequireComponent guarantees the TriangulateZoneApi that Init fetches.
    /// </summary>
    [RequireComponent(typeof(TriangulateZoneApi))]
    public class WorldItemsSpawnZone : SpawnZone
    {
        public string ZoneId;
        /// <summary>
        /// Compared in milliseconds: hours × 3,600,000.
        /// </summary>
        public float CooldownHours;
        public List<SerializedWorldItemSpawnType> SpawnList;
        
        private DateTime _spawnTime;
        private List<WorldItemSpawnPlacer> _placers;
        private TriangulateZoneApi _zoneApi;

        public override void Init(GameObject rootObject)
        {
            base.Init(rootObject);
            _zoneApi = GetComponent<TriangulateZoneApi>();
            _placers = new List<WorldItemSpawnPlacer>();
        }

        /// <summary>
        /// Records the spawn time and rolls new placers. Existing placers are not cleared.
        /// </summary>
        public void SpawnDefault()
        {
            _spawnTime = DateTime.Now;
            SpawnObjects();
        }
        
        /// <summary>
        /// Example: with CooldownHours at 2, a save at least 7,200,000 ms old spawns afresh. A
        /// newer save keeps its original spawn time, so the cooldown keeps counting from then.
        /// Times are local.
        /// </summary>
        public void SetModel(SpawnZoneSaveModel saveModel)
        {
            var timeSpan = DateTime.Now.Subtract(saveModel.SpawnTime);
            if (timeSpan.TotalMilliseconds >= CooldownHours * 3600000)
            {
                SpawnDefault();
                return;
            }

            _spawnTime = saveModel.SpawnTime;
            foreach (var objectSaveModel in saveModel.PlacerSaveModels)
            {
                var placer = new WorldItemSpawnPlacer(objectSaveModel);
                placer.RootObject = RootObject;
                placer.UpdateOwnerCluster();
                _placers.Add(placer);
            }
        }
        
        /// <summary>
        /// Collected placers are left out, so they stay gone until the cooldown causes a fresh
        /// spawn.
        /// </summary>
        public SpawnZoneSaveModel GetSaveModel()
        {
            var result = new SpawnZoneSaveModel();
            result.SpawnTime = _spawnTime;
            result.ZoneId = ZoneId;
            result.PlacersType = "Resource";
            result.PlacerSaveModels = new List<PlacerBaseSaveModel>();
            foreach (var placer in _placers)
            {
                if (placer.IsCollected)
                    continue;
                result.PlacerSaveModels.Add(placer.GetSaveModel());
            }

            return result;
        }
        
        /// <summary>
        /// Each entry gets Amount independent rolls, and a roll succeeds when a value from 0 to 100
        /// is at most Chance. Example: Amount 5 with Chance 40 yields two placers on average.
        /// </summary>
        protected override void SpawnObjects()
        {
            foreach (var item in SpawnList)
            {
                for (int i = 0; i < item.Amount; i++)
                {
                    if (UnityEngine.Random.Range(0f, 100f) <= item.Chance)
                    {
                        var placer = new WorldItemSpawnPlacer();
                        var spawnPoint = _zoneApi.GetRandomPointVector3();
                        placer.Position = spawnPoint;
                        placer.ItemName = item.WorldItemToSpawn.ItemType;
                        placer.RootObject = RootObject;
                        // UpdateOwnerCluster needs Position and RootObject set, because it may
                        // spawn the item right away.
                        placer.UpdateOwnerCluster();
                        placer.InitSaveModel();
                        _placers.Add(placer);
                    }
                }
            }
        }
    }
}
