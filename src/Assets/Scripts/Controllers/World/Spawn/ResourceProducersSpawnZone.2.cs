/*
 * Fills a triangulated zone with resource producer placers and saves and restores them.
 * SpawnObjects rolls each SpawnList entry and gives every successful roll a random point inside
 * the zone. SetModel either rebuilds the saved placers or discards them and respawns once the
 * cooldown has passed. Init must run first because it creates the placer list and finds the zone
 * API.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Assets.Scripts.Controllers.ZoneSystem.ZoneApi;
using Assets.Scripts.Models;
using Assets.Scripts.Models.SaveModels.SpawnZone;

namespace Assets.Scripts.Controllers.World.Spawn
{
    [RequireComponent(typeof(TriangulateZoneApi))]
    public class ResourceProducersSpawnZone : SpawnZone
    {
        public string ZoneId;

        public float CooldownHours;
        public List<SerializedResourceProducerSpawnType> SpawnList;

        /// <summary>
        /// The time of the last fresh spawn; it is saved and compared against CooldownHours.
        /// </summary>
        private DateTime _spawnTime;

        private List<ResourceProducerWorldPlacer> _placers;

        private TriangulateZoneApi _zoneApi;

        public override void Init(GameObject rootObject)
        {
            base.Init(rootObject);

            _zoneApi = GetComponent<TriangulateZoneApi>();
            _placers = new List<ResourceProducerWorldPlacer>();
        }

        public void SpawnDefault()
        {
            _spawnTime = DateTime.Now;
            SpawnObjects();
        }

        public void SetModel(SpawnZoneSaveModel saveModel)
        {
            // Example: CooldownHours 2 gives 7,200,000 ms, so a save from three hours ago respawns
            // from scratch and its placers are dropped.
            TimeSpan timeGap = DateTime.Now.Subtract(saveModel.SpawnTime);

            if (timeGap.TotalMilliseconds >= (CooldownHours * 3600000))
            {
                SpawnDefault();
                return; //Cooldown is out, normal agregator saving sequence will be after Updating of this spawn zone
            }

            // Within the cooldown, the original spawn time is kept so the cooldown is not reset by
            // loading.
            _spawnTime = saveModel.SpawnTime;
            foreach (PlacerBaseSaveModel placerSaveModel in saveModel.PlacerSaveModels)
            {
                ResourceProducerWorldPlacer worldResourcePlacer = new ResourceProducerWorldPlacer(placerSaveModel);
                worldResourcePlacer.RootObject = RootObject;

                // This registers each placer with its cluster, which spawns it right away if that
                // cluster is active.
                worldResourcePlacer.UpdateOwnerCluster();
                _placers.Add(worldResourcePlacer);
            }
        }

        public SpawnZoneSaveModel GetSaveModel()
        {
            SpawnZoneSaveModel saveModel = new SpawnZoneSaveModel(null);
            saveModel.SpawnTime = _spawnTime;
            saveModel.ZoneId = ZoneId;
            saveModel.PlacersType = "Resource";
            saveModel.PlacerSaveModels = new List<PlacerBaseSaveModel>();

            foreach (ResourceProducerWorldPlacer worldResourcePlacer in _placers)
            {
                // Depleted placers are not written, so they do not return on a reload within the
                // cooldown.
                if (!worldResourcePlacer.IsEmpty)
                {
                    saveModel.PlacerSaveModels.Add(worldResourcePlacer.GetSaveModel());
                }
            }
            return saveModel;
        }

        protected override void SpawnObjects()
        {
            foreach (SerializedResourceProducerSpawnType spawnableObject in SpawnList)
            {
                // Each entry gets Amount independent rolls; for example, Amount 4 with Chance 25
                // spawns one placer on average.
                for (int i = 0; i < spawnableObject.Amount; i++)
                {
                    // The roll runs from 0 to 100 inclusive, so a Chance of 100 always passes and
                    // a Chance of 0 passes only on an exact 0.
                    if (UnityEngine.Random.Range(0f, 100f) <= spawnableObject.Chance)
                    {
                        ResourceProducerWorldPlacer worldPlacer = new ResourceProducerWorldPlacer();
                        Vector3 newPos = _zoneApi.GetRandomPointVector3();

                        worldPlacer.Position = newPos;
                        worldPlacer.ProducerType = FactoryManager.ResourceProducerTemplatesPool.GetNameString(spawnableObject.ResourceProducerPlacerType);
                        worldPlacer.RootObject = RootObject;
                        worldPlacer.UpdateOwnerCluster();
                        worldPlacer.InitSaveModel();

                        _placers.Add(worldPlacer);
                    }
                }
            }
        }
    }
}
