/*
 * Spawns and restores fish placers inside a navigation zone, placing each at a random point under
 * the water surface. Init must run first: it fetches and initializes the required
 * NavigationZoneApi and creates the Placers list that the spawn, load, save and flip methods all
 * use. A fresh zone, or a save older than CooldownHours, rolls new placers. A younger save
 * rebuilds placers from their saved models and keeps the original spawn time.
 */
using System;
using System.Collections.Generic;
using Controllers.MainManagers;
using Controllers.World.Spawn;
using Controllers.World.Underwater;
using Controllers.ZoneSystem.ZoneApi;
using Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Controllers.World
{
    [RequireComponent(typeof(NavigationZoneApi))]
    public class FishSpawnZone : SpawnZone
    {
        public float WaterLevel;
        public float Depth;
        public string ZoneId;
        
        /// <summary>
        /// Time after the saved spawn time before a load discards the saved placers and respawns.
        /// </summary>
        public float CooldownHours;
        /// <summary>
        /// Spawn attempts per roll; each succeeds when a 0 to 100 roll is at most Chance.
        /// </summary>
        public int Amount;
        public float Chance;

        public NavigationZoneApi ZoneApi { get; private set; }
        public List<FishSpawnPlacer> Placers { get; private set; }

        private DateTime _spawnTime;

        public override void Init(GameObject rootObject)
        {
            base.Init(rootObject);

            ZoneApi = GetComponent<NavigationZoneApi>();
            ZoneApi.Initialize();
            Placers = new List<FishSpawnPlacer>();
        }

        /// <summary>
        /// Picks one random fish among those whose placers report alive and free and makes it flip;
        /// does nothing if none qualify.
        /// </summary>
        public void AnyFishDoFlip()
        {
            List<FishController> fishControllers = new List<FishController>();
            
            foreach (FishSpawnPlacer fishSpawnPlacer in Placers)
            {
                if (fishSpawnPlacer.IsFishAliveAndFree())
                {
                    fishControllers.Add(fishSpawnPlacer.GetSpawnedFishController());
                }
            }
            
            if (fishControllers.Count > 0)
            {
                fishControllers[UnityEngine.Random.Range(0, fishControllers.Count)].DoFlip();
            }
        }

        public void SpawnDefault()
        {
            _spawnTime = DateTime.Now;
            
            SpawnObjects();
        }
        
        public void SetModel(SpawnZoneSaveModel saveModel)
        {
            TimeSpan timeSpan = DateTime.Now.Subtract(saveModel.SpawnTime);
            
            // Hours converted to milliseconds; with CooldownHours 2, a save older than 7,200,000
            // ms is discarded and the zone respawns with the current time.
            if (timeSpan.TotalMilliseconds >= CooldownHours * 3600000f)
            {
                SpawnDefault();

                return;
            }
            
            _spawnTime = saveModel.SpawnTime;
            
            foreach (var placerSaveModel in saveModel.PlacerSaveModels)
            {
                // Each restored placer is linked to this zone and root object before its owner
                // cluster is updated.
                FishSpawnPlacer fishSpawnPlacer = new FishSpawnPlacer(placerSaveModel);
                fishSpawnPlacer.RootObject = RootObject;
                fishSpawnPlacer.SpawnZone = this;

                fishSpawnPlacer.UpdateOwnerCluster();
            
                Placers.Add(fishSpawnPlacer);
            }
        }
        
        public SpawnZoneSaveModel GetSaveModel()
        {
            SpawnZoneSaveModel saveModel = new SpawnZoneSaveModel();
            
            saveModel.SpawnTime = _spawnTime;
            saveModel.ZoneId = ZoneId;
            
            saveModel.PlacersType = "Animal"; //Not used for fishes, because every model could detect one is it or not
            saveModel.PlacerSaveModels = new List<PlacerBaseSaveModel>();

            foreach (var fishSpawnPlacer in Placers)
            {
                // Placers marked killed are left out, so they are not restored on the next load.
                if (fishSpawnPlacer.IsKilled)
                {
                    continue;
                }
                
                saveModel.PlacerSaveModels.Add(fishSpawnPlacer.GetSaveModel());
            }
            
            return saveModel;
        }

        public void ManualDestory()
        {
            foreach (FishSpawnPlacer fishSpawnPlacer in Placers)
            {
                fishSpawnPlacer.RemoveObject();
            }
        }
        
        /// <summary>
        /// Horizontal position comes from the zone, and depth lies between 0.5 and Depth below
        /// WaterLevel. Example: WaterLevel 10 and Depth 3 give y between 7 and 9.5.
        /// </summary>
        public Vector3 GetPointInside()
        {
            Vector3 point = ZoneApi.GetRandomPointInside();
            
            point.y = WaterLevel - UnityEngine.Random.Range(0.5f, Depth);
            
            return point;
        }
        
        /// <summary>
        /// Chance 100 spawns on every attempt. Each successful placer gets a fresh save model and
        /// an updated owner cluster.
        /// </summary>
        protected override void SpawnObjects()
        {
            for (int i = 0; i < Amount; i++)
            {
                if (UnityEngine.Random.Range(0f, 100f) <= Chance)
                {
                    FishSpawnPlacer fishSpawnPlacer = new FishSpawnPlacer();
                    fishSpawnPlacer.Position = GetPointInside();
                    fishSpawnPlacer.RootObject = RootObject;
                    fishSpawnPlacer.IsKilled = false;
                    fishSpawnPlacer.SpawnZone = this;
                    fishSpawnPlacer.InitSaveModel();
                    fishSpawnPlacer.UpdateOwnerCluster();
            
                    Placers.Add(fishSpawnPlacer);
                }
            }
        }
    }
}
