/*
 * Gathers every AnimalsSpawnZone and FishSpawnZone under this object and drives them as one group.
 * Init creates a shared AnimalsRoot object, finds the zones and initializes each with that root,
 * and only then lets Update run. Spawning, loading and saving are passed to all zones, fish zones
 * first, and saved data is matched to zones by ZoneId. Update makes fish flip at intervals, and
 * FindNearFish picks a random free fish close to a fishing rod position.
 */
using System.Collections.Generic;
using Controllers.World.Spawn;
using Controllers.World.Underwater;
using Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Controllers.World
{
    public class AnimalsSpawnZonesAggregator : MonoBehaviour
    {
        [HideInInspector]
        public List<AnimalsSpawnZone> AnimalSpawnZones;
        
        [HideInInspector]
        public List<FishSpawnZone> FishSpawnZones;
        
        public GameObject AnimalRoot { get; private set; }

        private bool _initialized;

        private float _fishFlipTimer = 5f;
        
        public void Init()
        {
            // The root must exist before the zones are initialized, since each zone receives it in
            // Init.
            CreateAnimalRootObject();
            FindAllChildSpawnZones();
            InitializeAllSpawnZones();
            
            // Set last so that Update does nothing while the zone lists are still being built.
            _initialized = true;
        }

        private void FindAllChildSpawnZones()
        {
            AnimalSpawnZones = new List<AnimalsSpawnZone>(GetComponentsInChildren<AnimalsSpawnZone>());
            FishSpawnZones = new List<FishSpawnZone>(GetComponentsInChildren<FishSpawnZone>());
        }

        private void InitializeAllSpawnZones()
        {
            foreach (AnimalsSpawnZone spawnZone in AnimalSpawnZones)
            {
                spawnZone.Init(AnimalRoot);
            }
            foreach (FishSpawnZone spawnZone in FishSpawnZones)
            {
                spawnZone.Init(AnimalRoot);
            }
        }

        public void SpawnDefault()
        {
            foreach (AnimalsSpawnZone spawnZone in AnimalSpawnZones)
            {
                spawnZone.SpawnDefault();
            }
            foreach (FishSpawnZone spawnZone in FishSpawnZones)
            {
                spawnZone.SpawnDefault();
            }
        }

        public void SetModel(List<SpawnZoneSaveModel> data)
        {
            Dictionary<string, SpawnZoneSaveModel> idsToModels = new Dictionary<string, SpawnZoneSaveModel>();
            foreach (SpawnZoneSaveModel spawnZoneModel in data)
            {
                // Indexer assignment means a duplicate ZoneId keeps the last model in the list
                // instead of throwing.
                idsToModels[spawnZoneModel.ZoneId] = spawnZoneModel;
            }

            foreach (FishSpawnZone spawnZone in FishSpawnZones)
            {
                if (idsToModels.ContainsKey(spawnZone.ZoneId))
                {
                    spawnZone.SetModel(idsToModels[spawnZone.ZoneId]);
                }
                else
                {
                    // A zone with no saved entry gets a fresh default spawn.
                    spawnZone.SpawnDefault();
                }
            }
            foreach (AnimalsSpawnZone spawnZone in AnimalSpawnZones)
            {
                if (idsToModels.ContainsKey(spawnZone.ZoneId))
                {
                    spawnZone.SetModel(idsToModels[spawnZone.ZoneId]);
                }
                else
                {
                    spawnZone.SpawnDefault();
                }
            }
        }

        public List<SpawnZoneSaveModel> GetSaveModels()
        {
            List<SpawnZoneSaveModel> saveModels = new List<SpawnZoneSaveModel>();
            
            foreach (FishSpawnZone spawnZone in FishSpawnZones)
            {
                saveModels.Add(spawnZone.GetSaveModel());
            }
            foreach (AnimalsSpawnZone spawnZone in AnimalSpawnZones)
            {
                saveModels.Add(spawnZone.GetSaveModel());
            }

            return saveModels;
        }

        private void Update()
        {
            if (!_initialized) return;
            
            _fishFlipTimer -= Time.deltaTime;
            // The timer starts at 5 s, so the first flip comes 5 s after Init and each later one
            // 20 s after the previous.
            if (_fishFlipTimer <= 0)
            {
                _fishFlipTimer = 20f;
                foreach (FishSpawnZone spawnZone in FishSpawnZones)
                {
                    spawnZone.AnyFishDoFlip();
                }
            }
        }

        /// <summary>
        /// A reused buffer, cleared on each FindNearFish call; it only holds candidates for the
        /// current search.
        /// </summary>
        private List<FishController> _nearFishs = new List<FishController>();

        public FishController FindNearFish(Vector3 rodPosition)
        {
            _nearFishs.Clear();
            foreach (FishSpawnZone spawnZone in FishSpawnZones)
            {
                foreach (FishSpawnPlacer placer in spawnZone.Placers)
                {
                    if (placer.IsFishAliveAndFree())
                    {
                        // Distance is the straight 3D length, so a placer 30 units across and 40
                        // down counts, at exactly 50.
                        if ((placer.Position - rodPosition).magnitude <= 50)
                        {
                            _nearFishs.Add(placer.GetSpawnedFishController());
                        }
                    }
                }
            }

            // Returns null when no live, free fish is in range.
            if (_nearFishs.Count <= 0)
            {
                return null;
            }
            
            // Int Range excludes the upper bound, so every index from 0 to Count-1 is equally
            // likely.
            return _nearFishs[UnityEngine.Random.Range(0, _nearFishs.Count)];
        }
        
        private void CreateAnimalRootObject()
        {
            AnimalRoot = AssetResourcesManager.CreateEmptyGameObject("AnimalsRoot");
        }
    }
}
