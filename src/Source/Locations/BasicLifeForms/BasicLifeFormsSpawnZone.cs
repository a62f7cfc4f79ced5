/*
 * Manages one spawn zone for land creatures: it creates spawn placers at random NavMesh points
 * inside the zone and saves or restores them. Init must run first, because it sets up the walkable
 * area mask, the bounds and the zone API that point picking depends on. On load, SetModel either
 * restores the saved placers or, once the cooldown has passed, spawns fresh ones as SpawnDefault
 * does.
 */
using System;
using System.Collections.Generic;
using Controllers.World.Spawn;
using Controllers.ZoneSystem.ZoneApi;
using Models.SaveModels.SpawnZone;
using ThirdParty.NavMeshComponents;
using UnityEngine;
using UnityEngine.AI;

namespace Controllers.World
{
    [RequireComponent(typeof(NavigationZoneApi))]
    public class BasicLifeFormsSpawnZone : SpawnZone, INavMeshBox
    {
        public NavMeshSurface NavMeshSurface;

        public string ZoneId;
        public float CooldownHours;

        public List<SerializedBasicLifeFormSpawnObject> SpawnList;

        public NavigationZoneApi ZoneApi
        {
            get;
            private set;
        }

        private DateTime _spawnTime;
        private Bounds _bounds;
        private readonly List<BasicLifeFormSpawnPlacer> _placers = new List<BasicLifeFormSpawnPlacer>();
        /// <summary>
        /// Holds −1, meaning all areas, until Init replaces it with the bit for the "Walkable"
        /// area.
        /// </summary>
        private int _navMeshAreaMask = -1;

        public override void Init(GameObject rootObject)
        {
            base.Init(rootObject);

            _navMeshAreaMask = 1 << NavMesh.GetAreaFromName("Walkable");
            if (NavMeshSurface != null)
            {
                // The bounds are computed only when a NavMeshSurface is assigned; otherwise
                // GetBounds returns the default Bounds.
                _bounds = new Bounds(NavMeshSurface.transform.position + NavMeshSurface.center, NavMeshSurface.size);
            }
            ZoneApi = GetComponent<NavigationZoneApi>();
            ZoneApi.Initialize();
        }

        public void SpawnDefault()
        {
            _spawnTime = DateTime.Now;
            SpawnObjects();
        }

        public void SetModel(SpawnZoneSaveModel saveModel)
        {
            TimeSpan timeSpan = DateTime.Now.Subtract(saveModel.SpawnTime);

            // CooldownHours is converted at 3,600,000 ms per hour. For example, 2 hours means
            // 7,200,000 ms; once that much time has passed, the zone respawns from scratch.
            if (timeSpan.TotalMilliseconds >= CooldownHours * 3600000)
            {
                SpawnDefault();
                return;
            }

            // Keeps the original spawn time, so the cooldown keeps counting from the first spawn
            // across reloads.
            _spawnTime = saveModel.SpawnTime;
            foreach (PlacerBaseSaveModel placerSaveModel in saveModel.PlacerSaveModels)
            {
                var placer = new BasicLifeFormSpawnPlacer(placerSaveModel);
                placer.RootObject = RootObject;
                placer.SpawnZone = this;
                placer.UpdateOwnerCluster();
                _placers.Add(placer);
            }
        }

        public SpawnZoneSaveModel GetSaveModel()
        {
            SpawnZoneSaveModel saveModel = new SpawnZoneSaveModel(null);
            saveModel.SpawnTime = _spawnTime;
            saveModel.ZoneId = ZoneId;
            saveModel.PlacersType = "Animal";

            saveModel.PlacerSaveModels = new List<PlacerBaseSaveModel>();
            foreach (BasicLifeFormSpawnPlacer placer in _placers)
            {
                // Killed placers are left out of the save, so they do not return until the
                // cooldown triggers a fresh spawn.
                if (placer.IsKilled)
                {
                    continue;
                }
                saveModel.PlacerSaveModels.Add((PlacerBaseSaveModel)placer.GetSaveModel());
            }

            return saveModel;
        }

        public void ManualDestory()
        {
            foreach (BasicLifeFormSpawnPlacer placer in _placers)
            {
                if (placer != null)
                {
                    placer.RemoveObject();
                }
            }
        }

        /// <summary>
        /// Makes up to 10 attempts to project a random zone point onto the NavMesh. If all of them
        /// fail, the last random point is returned without projection.
        /// </summary>
        public Vector3 GetPointInside()
        {
            int tryesCount = 0;

            Vector3 foundedPosition;
            do
            {
                tryesCount++;
                if (GetPointOnNavMesh(ZoneApi.GetRandomPointVector3(), out foundedPosition))
                {
                    break;
                }
            }
            while (tryesCount < 10);

            return foundedPosition;
        }

        public bool GetPointOnNavMesh(Vector3 fromPosition, out Vector3 foundedPositoin, float radius = 1)
        {
            NavMeshHit myNavHit;
            // Searches within the given radius (1 by default) and only in the areas in the mask.
            // On failure, the output is set to the input position.
            if (NavMesh.SamplePosition(fromPosition, out myNavHit, radius, _navMeshAreaMask)) 
            {
                foundedPositoin = myNavHit.position;
                return true;
            }
            foundedPositoin = fromPosition;
            return false;
        }

        public Bounds GetBounds()
        {
            return _bounds;
        }

        /// <summary>
        /// Each list entry rolls Amount times, and each roll succeeds when a 0–100 float is at most
        /// Chance. For example, Amount 4 at Chance 25 averages one placer. Entries of type None are
        /// skipped.
        /// </summary>
        protected override void SpawnObjects()
        {
            foreach (SerializedBasicLifeFormSpawnObject spawn in SpawnList)
            {
                if (spawn.SpawnableBasicLifeForm != BasicLifeFormType.None)
                {
                    for (int i = 0; i < spawn.Amount; i++)
                    {
                        if (UnityEngine.Random.Range(0f, 100f) <= spawn.Chance)
                        {
                            BasicLifeFormSpawnPlacer placer = new BasicLifeFormSpawnPlacer(null);
                            placer.Position = GetPointInside();
                            placer.RootObject = RootObject;
                            placer.IsKilled = false;
                            placer.BasicLifeFormToSpawn = spawn.SpawnableBasicLifeForm;
                            placer.SpawnZone = this;
                            placer.InitSaveModel();
                            placer.UpdateOwnerCluster();
                            _placers.Add(placer);
                        }
                    }
                }
            }
        }
    }
}
