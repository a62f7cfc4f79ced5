/*
 * Spawns animal placers at random NavMesh points inside a zone, saves the surviving ones and
 * restores them on load. Init must run first: it builds the Walkable area mask, initializes the
 * NavigationZoneApi and creates the placer list that every later call uses. On load, SetModel
 * restores the saved placers, or rolls a fresh spawn through SpawnDefault once the cooldown has
 * passed.
 */
using System;
using System.Collections.Generic;
using Controllers.World.Spawn;
using Controllers.ZoneSystem.ZoneApi;
using Models.SaveModels.SpawnZone;
using UnityEngine;
using UnityEngine.AI;

namespace Controllers.World
{
    [RequireComponent(typeof(NavigationZoneApi))]
    public class AnimalsSpawnZone : SpawnZone
    {
        public string ZoneId;
        
        public float CooldownHours;
        
        public List<SerializedAnimalSpawnObject> SpawnList;
        
        private DateTime _spawnTime;

        public NavigationZoneApi ZoneApi { get; private set; }

        private List<AnimalSpawnPlacer> _placers;

        /// <summary>
        /// -1 sets every bit, so before Init a sample would match any NavMesh area.
        /// </summary>
        private int _navMeshAreaMask = -1;

        #region Init Methods

        public override void Init(GameObject rootObject)
        {
            base.Init(rootObject);
            // Shifts 1 by the area index to turn it into a single-area mask for SamplePosition.
            _navMeshAreaMask = 1 << NavMesh.GetAreaFromName("Walkable");
            
            ZoneApi = GetComponent<NavigationZoneApi>();
            ZoneApi.Initialize();
            
            _placers = new List<AnimalSpawnPlacer>();
        }

        public void SpawnDefault()
        {
            _spawnTime = DateTime.Now;
            SpawnObjects();
        }

        public void SetModel(SpawnZoneSaveModel saveModel)
        {
            TimeSpan dif = DateTime.Now.Subtract(saveModel.SpawnTime);
            // The cooldown is compared in milliseconds. CooldownHours 2 gives 7,200,000 ms, so a
            // save that is 3 hours old spawns anew and ignores its saved placers.
            if (dif.TotalMilliseconds >= CooldownHours * 3600000f)
            {
                SpawnDefault();
                return;
            }
            
            // Keeping the saved time makes the cooldown keep counting from the original spawn
            // rather than restart on each load.
            _spawnTime = saveModel.SpawnTime;
            
            foreach (var data in saveModel.PlacerSaveModels)
            {
                var newPlacer = new AnimalSpawnPlacer(data);
                newPlacer.RootObject = RootObject;
                newPlacer.SpawnZone = this;
                newPlacer.UpdateOwnerCluster();
                _placers.Add(newPlacer);
            }
        }

        public SpawnZoneSaveModel GetSaveModel()
        {
            SpawnZoneSaveModel saveModel = new SpawnZoneSaveModel(null);
            saveModel.SpawnTime = _spawnTime;
            saveModel.ZoneId = ZoneId;
            saveModel.PlacersType = "Animal";
            saveModel.PlacerSaveModels = new List<PlacerBaseSaveModel>();
            
            foreach (AnimalSpawnPlacer placer in _placers)
            {
                // Killed placers are dropped, so they are absent after the next load until the
                // zone respawns.
                if (placer.IsKilled) continue;
                saveModel.PlacerSaveModels.Add(placer.GetSaveModel());
            }

            return saveModel;
        }
        #endregion
        
        public Vector3 GetPointInside()
        {
            Vector3 point;
            // Repeats until a random zone point lies within 1 unit of Walkable NavMesh; there is
            // no limit on attempts.
            while (true)
            {
                if (GetPointOnNavMesh(ZoneApi.GetRandomPointVector3(), out point))
                {
                    break;
                }
            }

            return point;
        }

        public bool GetPointOnNavMesh(Vector3 fromPosition, out Vector3 foundedPositoin, float radius = 1f)
        {
            NavMeshHit hit = new NavMeshHit(); 
            if (NavMesh.SamplePosition(fromPosition, out hit, radius, _navMeshAreaMask))
            {
                foundedPositoin = hit.position;
                return true;
            }

            foundedPositoin = Vector3.zero;
            return false;
        }

        protected override void SpawnObjects()
        {
            foreach (SerializedAnimalSpawnObject obj in SpawnList)
            {
                if (obj.SpawnableAnimal == AnimalType.None)
                {
                    continue;
                }

                for (int i = 0; i < obj.Amount; i++)
                {
                    // Each of the Amount rolls passes on its own with Chance percent, so Amount 3
                    // with Chance 50 yields 1.5 placers on average.
                    if (UnityEngine.Random.Range(0f, 100f) <= obj.Chance)
                    {
                        AnimalSpawnPlacer newPlacer = new AnimalSpawnPlacer();
                        newPlacer.Position = GetPointInside();
                        newPlacer.RootObject = RootObject;
                        newPlacer.IsKilled = false;
                        newPlacer.AnimalToSpawn = obj.SpawnableAnimal;
						newPlacer.SpawnZone = this;
						newPlacer.InitSaveModel();
						newPlacer.UpdateOwnerCluster();

						_placers.Add(newPlacer);
                    }   
                }
            }
        }
    }
}
