/*
 * Collects every resource and world item spawn zone under this object and passes initialization,
 * default spawning, loading and saving on to each of them. All zones share one ResourceRoot object
 * that parents their spawned objects. Init fills the zone lists, so it has to run before any other
 * call.
 */
using System.Collections.Generic;
using Models.SaveModels.SpawnZone;
using UnityEngine;

namespace Controllers.World.Spawn
{
    public class ResourceSpawnZonesAgregator : MonoBehaviour
    {
        public GameObject ResourceRoot { get; private set; }

        [HideInInspector]
        public List<ResourceProducersSpawnZone> ResourceSpawnZones;

        [HideInInspector]
        public List<WorldItemsSpawnZone> WorldItemsSpawnZones;

        public void Init()
        {
            CreateResourceRootObject();
            // GetComponentsInChildren also returns derived types, so
            // ResourceProducerGlobalSpawnZone instances are included here.
            ResourceSpawnZones = new List<ResourceProducersSpawnZone>(GetComponentsInChildren<ResourceProducersSpawnZone>());
            
            foreach (var resourceSpawnZone in ResourceSpawnZones)
            {
                resourceSpawnZone.Init(ResourceRoot);
            }
            
            WorldItemsSpawnZones = new List<WorldItemsSpawnZone>(GetComponentsInChildren<WorldItemsSpawnZone>());
            
            foreach (var resourceSpawnZone in WorldItemsSpawnZones)
            {
                resourceSpawnZone.Init(ResourceRoot);
            }
        }

        public void SpawnDefault()
        {
            foreach (var resourceSpawnZone in ResourceSpawnZones)
            {
                resourceSpawnZone.SpawnDefault();
            }

            foreach (var resourceSpawnZone in WorldItemsSpawnZones)
            {
                resourceSpawnZone.SpawnDefault();
            }
        }

        public void SetModel(List<SpawnZoneSaveModel> data)
        {
            // Indexed by ZoneId; if two save models share an id, the later one wins.
            var zones = new Dictionary<string, SpawnZoneSaveModel>();

            foreach (var saveModel in data)
            {
                zones[saveModel.ZoneId] = saveModel;
            }
            
            foreach (var resourceSpawnZone in ResourceSpawnZones)
            {
                if (zones.ContainsKey(resourceSpawnZone.ZoneId))
                {
                    resourceSpawnZone.SetModel(zones[resourceSpawnZone.ZoneId]);
                }
                else
                {
                    // A zone with no saved entry spawns fresh instead of staying empty.
                    resourceSpawnZone.SpawnDefault();
                }
            }

            foreach (var resourceSpawnZone in WorldItemsSpawnZones)
            {
                if (zones.ContainsKey(resourceSpawnZone.ZoneId))
                {
                    resourceSpawnZone.SetModel(zones[resourceSpawnZone.ZoneId]);
                }
                else
                {
                    resourceSpawnZone.SpawnDefault();
                }
            }
        }

        public List<SpawnZoneSaveModel> GetSaveModels()
        {
            var saveModels = new List<SpawnZoneSaveModel>();
            
            // Resource zones are saved first, then world item zones; SetModel matches zones by
            // ZoneId, so this order does not matter on load.
            foreach (var resourceSpawnZone in ResourceSpawnZones)
            {
                saveModels.Add(resourceSpawnZone.GetSaveModel());
            }

            foreach (var spawnZone in WorldItemsSpawnZones)
            {
                saveModels.Add(spawnZone.GetSaveModel());
            }

            return saveModels;
        }
        
        public void ManualDestory()
        {
            // Destroying the shared root also destroys every object still parented under it, from
            // all zones at once.
            if (ResourceRoot != null)
                Destroy(ResourceRoot);
            
            Destroy(gameObject);
        }

        private void CreateResourceRootObject()
        {
            ResourceRoot = AssetResourcesManager.CreateEmptyGameObject("ResourceRoot");
        }
    }
}
