/*
 * Spawns resource producer placers at random points inside a triangulated zone and saves them
 * together with a spawn timestamp. After Init fetches the zone API, either SpawnDefault creates a
 * fresh set or SetModel restores a saved set, respawning instead once the cooldown has passed.
 * GetSaveModel writes the non-empty placers back, and ManualDestory removes each placer's object.
 */
using System;
using System.Collections.Generic;
using Controllers.ZoneSystem.ZoneApi;
using Models;
using Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Controllers.World.Spawn
{
    [RequireComponent(typeof(TriangulateZoneApi))]
    public class ResourceProducersSpawnZone : SpawnZone
    {
        public string ZoneId;

        /// <summary>
        /// Time after the saved spawn time at which a loaded zone spawns anew rather than restoring
        /// its saved placers.
        /// </summary>
        public float CooldownHours;

        public List<SerializedResourceProducerSpawnType> SpawnList;

        /// <summary>
        /// Subclasses add to this list from their own SpawnObjects, so saving and destroying cover
        /// their placers too.
        /// </summary>
        protected readonly List<ResourceProducerWorldPlacer> Placers = new List<ResourceProducerWorldPlacer>();

        private DateTime _spawnTime;
        private TriangulateZoneApi _zoneApi;

        /// <summary>
        /// Must run before SpawnObjects, since the base placement reads the zone API fetched here.
        /// </summary>
        public override void Init(GameObject rootObject)
        {
            base.Init(rootObject);
            _zoneApi = GetComponent<TriangulateZoneApi>();
        }

        public void SpawnDefault()
        {
            _spawnTime = DateTime.Now;
            SpawnObjects();
        }

        public void SetModel(SpawnZoneSaveModel saveModel)
        {
            var dif = DateTime.Now.Subtract(saveModel.SpawnTime);

            // Hours are converted to milliseconds. With CooldownHours 2 the limit is 7,200,000 ms,
            // so a save from three hours ago respawns and drops its saved placers, while one from
            // an hour ago is restored.
            if (dif.TotalMilliseconds >= CooldownHours * 60 * 60 * 1000f)
            {
                SpawnDefault();
                return;
            }

            // Keeping the saved time instead of now makes the cooldown keep counting from the
            // original spawn across reloads.
            _spawnTime = saveModel.SpawnTime;

            foreach (var placerSaveModel in saveModel.PlacerSaveModels)
            {
                var placer = new ResourceProducerWorldPlacer(placerSaveModel);
                placer.RootObject = RootObject;
                placer.UpdateOwnerCluster();
                Placers.Add(placer);
            }
        }

        public SpawnZoneSaveModel GetSaveModel()
        {
            var saveModel = new SpawnZoneSaveModel();
            saveModel.SpawnTime = _spawnTime;
            saveModel.ZoneId = ZoneId;
            saveModel.PlacersType = "Resource";
            saveModel.PlacerSaveModels = new List<PlacerBaseSaveModel>();
            
            foreach (var placer in Placers)
            {
                // Empty placers are left out of the save, so they are not recreated when the zone
                // is loaded again.
                if (placer.IsEmpty)
                    continue;
                
                var model = placer.GetSaveModel();
                saveModel.PlacerSaveModels.Add(model);
            }

            return saveModel;
        }

        public void ManualDestory()
        {
            if (Placers != null)
            {
                foreach (var placer in Placers)
                {
                    if (placer != null)
                        placer.RemoveObject();
                }
            }
        }

        protected override void SpawnObjects()
        {
            foreach (var producerType in SpawnList)
            {
                for (var i = 0; i < producerType.Amount; i++)
                {
                    if (UnityEngine.Random.Range(0f, 100f) <= producerType.Chance)
                    {
                        var resourceProducerWorldPlacer = new ResourceProducerWorldPlacer();

                        // Positions come straight from the zone shape with no ground check, unlike
                        // the terrain raycast in the global subclass.
                        var spawnPos = _zoneApi.GetRandomPointVector3();
                        resourceProducerWorldPlacer.Position = spawnPos;
                        resourceProducerWorldPlacer.ProducerType =
                            FactoryManager.ResourceProducerTemplatesPool.GetNameString(producerType
                                .ResourceProducerPlacerType);
                        resourceProducerWorldPlacer.RootObject = RootObject;
                        resourceProducerWorldPlacer.InitSaveModel();
                        resourceProducerWorldPlacer.UpdateOwnerCluster();
                        Placers.Add(resourceProducerWorldPlacer);
                    }
                }
            }
        }
    }
}
