/*
 * Collects every resource and world item spawn zone under this object, gives them one shared root,
 * and routes spawning and saving to each of them. Init must run before the other methods because
 * it creates the root and fills both lists. SetModel matches save records to zones by ZoneId and
 * falls back to a fresh spawn for any zone that has no record.
 */
using System.Collections.Generic;
using UnityEngine;

using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.SaveModels.SpawnZone;

namespace Assets.Scripts.Controllers.World.Spawn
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

            // GetComponentsInChildren also includes components on this object itself.
            ResourceSpawnZones = new List<ResourceProducersSpawnZone>(gameObject.GetComponentsInChildren<ResourceProducersSpawnZone>());
            foreach (var zone in ResourceSpawnZones)
            {
                zone.Init(ResourceRoot);
            }

            WorldItemsSpawnZones = new List<WorldItemsSpawnZone>(gameObject.GetComponentsInChildren<WorldItemsSpawnZone>());
            foreach (var zone in WorldItemsSpawnZones)
            {
                zone.Init(ResourceRoot);
            }
        }

        public void SpawnDefault()
        {
            foreach (var zone in ResourceSpawnZones)
            {
                zone.SpawnDefault();
            }

            foreach (var zone in WorldItemsSpawnZones)
            {
                zone.SpawnDefault();
            }
        }

        public void SetModel(List<SpawnZoneSaveModel> data)
        {
            // A duplicate ZoneId keeps the last record. Both zone kinds look up the same
            // dictionary, so they must not share an id.
            Dictionary<string, SpawnZoneSaveModel> dataStorage = new Dictionary<string, SpawnZoneSaveModel>();
            foreach (SpawnZoneSaveModel spawnZoneSaveModel in data)
            {
                dataStorage[spawnZoneSaveModel.ZoneId] = spawnZoneSaveModel;
            }

            foreach (var zone in ResourceSpawnZones)
            {
                if (dataStorage.ContainsKey(zone.ZoneId))
                {
                    zone.SetModel(dataStorage[zone.ZoneId]);
                }
                else
                {
                    zone.SpawnDefault();
                }
            }

            foreach (var zone in WorldItemsSpawnZones)
            {
                if (dataStorage.ContainsKey(zone.ZoneId))
                {
                    zone.SetModel(dataStorage[zone.ZoneId]);
                }
                else
                {
                    zone.SpawnDefault();
                }
            }
        }

        public List<SpawnZoneSaveModel> GetSaveModels()
        {
            // The result lists resource zones first and then world item zones, one record per
            // zone.
            List<SpawnZoneSaveModel> data = new List<SpawnZoneSaveModel>();

            foreach (var zone in ResourceSpawnZones)
            {
                data.Add(zone.GetSaveModel());
            }

            foreach (var zone in WorldItemsSpawnZones)
            {
                data.Add(zone.GetSaveModel());
            }

            return data;
        }

        private void CreateResourceRootObject()
        {
            ResourceRoot = AssetResourcesManager.CreateEmptyGameObject("ResourceRoot");
        }
    }
}
