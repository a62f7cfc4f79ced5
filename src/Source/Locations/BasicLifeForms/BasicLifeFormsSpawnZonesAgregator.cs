/*
 * Collects all animal and fish spawn zones under this object, gives them a shared root for spawned
 * objects, and passes spawn, save, load and update calls to each zone. Init must run before the
 * others: it creates the root, finds the zones, initializes them and enables ManualUpdate. The
 * class also triggers a fish flip every so often and picks a random nearby free fish for a rod.
 */
using System;
using System.Collections.Generic;
using Controllers.World.Spawn;
using Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Controllers.World
{
    public class BasicLifeFormsSpawnZonesAgregator : MonoBehaviour
    {
        [HideInInspector]
        public List<BasicLifeFormsSpawnZone> AnimalSpawnZones;
        [HideInInspector]
        public List<FishSpawnZone> FishSpawnZones;

        public GameObject LifeFormRoot { get; private set; }

        private bool _initialized;
        /// <summary>
        /// Starts at 5 seconds, so the first flip comes sooner than the 20-second interval that
        /// follows.
        /// </summary>
        private float _fishFlipTimer = 5;
        /// <summary>
        /// Reused across FindNearFish calls and cleared at the start of each one.
        /// </summary>
        private List<Underwater.FishController> _nearFishs = new List<Underwater.FishController>();

        public void Init()
        {
            CreateLifeFormRootObject();
            FindAllChildSpawnZones();
            InitializeAllSpawnZones();
            _initialized = true;
        }

        private void FindAllChildSpawnZones()
        {
            AnimalSpawnZones = new List<BasicLifeFormsSpawnZone>(GetComponentsInChildren<BasicLifeFormsSpawnZone>());
            FishSpawnZones = new List<FishSpawnZone>(GetComponentsInChildren<FishSpawnZone>());
        }

        private void InitializeAllSpawnZones()
        {
            foreach (var lifeFormManager in AnimalSpawnZones)
            {
                lifeFormManager.Init(LifeFormRoot);
            }

            foreach (var lifeFormManager in FishSpawnZones)
            {
                lifeFormManager.Init(LifeFormRoot);
            }
        }

        public void SpawnDefault()
        {
            foreach (var lifeFormManager in AnimalSpawnZones)
            {
                lifeFormManager.SpawnDefault();
            }

            foreach (var lifeFormManager in FishSpawnZones)
            {
                lifeFormManager.SpawnDefault();
            }
        }

        /// <summary>
        /// Matches saves to zones by ZoneId; if two saves share an id, the later one wins. A zone
        /// with no matching save spawns fresh, so newly added zones still fill up.
        /// </summary>
        public void SetModel(List<SpawnZoneSaveModel> data)
        {
            Dictionary<string, SpawnZoneSaveModel> saveModelByZoneIdMap = new Dictionary<string, SpawnZoneSaveModel>();

            foreach (SpawnZoneSaveModel saveModel in data)
            {
                saveModelByZoneIdMap[saveModel.ZoneId] = saveModel;
            }

            foreach (FishSpawnZone fishSpawnZone in FishSpawnZones)
            {
                if (saveModelByZoneIdMap.ContainsKey(fishSpawnZone.ZoneId))
                {
                    fishSpawnZone.SetModel(saveModelByZoneIdMap[fishSpawnZone.ZoneId]);
                }
                else
                {
                    fishSpawnZone.SpawnDefault();
                }
            }

            foreach (BasicLifeFormsSpawnZone animalSpawnZone in AnimalSpawnZones)
            {
                if (saveModelByZoneIdMap.ContainsKey(animalSpawnZone.ZoneId))
                {
                    animalSpawnZone.SetModel(saveModelByZoneIdMap[animalSpawnZone.ZoneId]);
                }
                else
                {
                    animalSpawnZone.SpawnDefault();
                }
            }
        }

        public List<SpawnZoneSaveModel> GetSaveModels()
        {
            List<SpawnZoneSaveModel> saveModels = new List<SpawnZoneSaveModel>();

            foreach (FishSpawnZone fishSpawnZone in FishSpawnZones)
            {
                saveModels.Add(fishSpawnZone.GetSaveModel());
            }

            foreach (BasicLifeFormsSpawnZone animalSpawnZone in AnimalSpawnZones)
            {
                saveModels.Add(animalSpawnZone.GetSaveModel());
            }

            return saveModels;
        }

        public void ManualUpdate(float deltaTime)
        {
            if (!_initialized)
            {
                return;
            }

            // Runs only after Init. Every fish zone is asked to flip a fish together, once per
            // interval.
            _fishFlipTimer -= deltaTime;
            if (_fishFlipTimer <= 0)
            {
                _fishFlipTimer = 20;
                foreach (FishSpawnZone zone in FishSpawnZones)
                {
                    zone.AnyFishDoFlip();
                }
            }
        }

        /// <summary>
        /// Destroys the shared root, and with it the objects spawned under it, then destroys this
        /// aggregator.
        /// </summary>
        public void ManualDestory()
        {
            if (LifeFormRoot != null)
            {
                Destroy(LifeFormRoot);
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// Gathers fish that are alive and free within 50 units of the rod and returns one chosen
        /// at random, or null if none are found. The integer Random.Range excludes its maximum, so
        /// the index always stays inside the list.
        /// </summary>
        public Controllers.World.Underwater.FishController FindNearFish(Vector3 rodPosition)
        {
            _nearFishs.Clear();
            foreach (FishSpawnZone zone in FishSpawnZones)
            {
                foreach (FishSpawnPlacer placer in zone.Placers)
                {
                    if (placer.IsFishAliveAndFree())
                    {
                        if ((placer.Position - rodPosition).magnitude <= 50)
                        {
                            _nearFishs.Add(placer.GetSpawnedFishController());
                        }
                    }
                }
            }

            return _nearFishs.Count <= 0 ? null : _nearFishs[UnityEngine.Random.Range(0, _nearFishs.Count)];
        }

        private void CreateLifeFormRootObject()
        {
            LifeFormRoot = AssetResourcesManager.CreateEmptyGameObject("LifeFormRoot");
        }
    }
}
