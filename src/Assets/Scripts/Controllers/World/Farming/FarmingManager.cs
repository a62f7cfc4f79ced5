/*
 * Tracks the garden beds in the current scene and caches the prefabs that beds and plants use.
 * Init must run before anything else because it creates the caches and the bed list.
 * RefreshFarmingData rebuilds beds from the selected scene's save data, ItemPlaced registers a
 * newly placed bed, and GetItemsToSerialize turns the tracked beds back into save models. Prefabs
 * are loaded by name on first request and then served from the cache.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Models;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.WorldModels;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Farming
{
    public class FarmingManager : MonoBehaviour
    {
        private GameManager _gameManager;
        private Dictionary<string, GameObject> _plantPrefabs;
        private Dictionary<string, GameObject> _gardenBedPrefabs;
        private List<GardenBedController> _gardenBeds;

        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;
            _plantPrefabs = new Dictionary<string, GameObject>();
            _gardenBedPrefabs = new Dictionary<string, GameObject>();
            _gardenBeds = new List<GardenBedController>();
        }

        public void RefreshFarmingData()
        {
            var saveLoadManager = _gameManager.DataManager.SaveLoadManager;
            var scene = _gameManager.LevelManager.SelectedScene;
            // A scene with no saved entry loads no beds.
            if (saveLoadManager.GameWorldSaveModel.AllScenesSaveModel.ScenesData.ContainsKey(scene))
            {
                var data = saveLoadManager.GameWorldSaveModel.AllScenesSaveModel.ScenesData[scene];

                foreach (var gardenBedModel in data.GardenBeds)
                {
                    // Each saved bed is instantiated from its item's prefab and initialized before
                    // its inventory and plant are restored.
                    var gardenBed = PlaceGardenBed(gardenBedModel.Position, gardenBedModel.Rotation, gardenBedModel.BaseItemName);
                    gardenBed.Init(_gameManager);
                    var item = gardenBed.GetComponent<IInventoryThing>();
                    // The inventory is restored only when the save has a list and the bed carries
                    // an IInventoryThing component; otherwise this step is skipped.
                    if(gardenBedModel.InventoryList!=null && item!=null)
                    {
                        var inventoryList = new List<Controllers.InventoryData.Inventory>();
                        foreach (var saveModel in gardenBedModel.InventoryList.InventoryList)
                        {
                            inventoryList.Add(saveModel.BuildInventoryBase());
                        }
                        item.SetInventoryList(inventoryList);
                    }

                    // A null or empty plant name adds no plant.
                    if (!string.IsNullOrEmpty(gardenBedModel.CurrentPlant))
                    {
                        gardenBed.AddPlantByName(gardenBedModel.CurrentPlant, gardenBedModel.StartTime, gardenBedModel.GrowUp);
                    }
                    gardenBed.BaseItemName = gardenBedModel.BaseItemName;
                    _gardenBeds.Add(gardenBed);
                }
            }
        }

        public void ItemPlaced(Models.Items.ItemBase item, GameObject go)
        {
            var gardenBed = go.GetComponent<GardenBedController>();
            gardenBed.Init(_gameManager);
            // The bed stores the first of the item's names. On reload, RefreshFarmingData places
            // saved beds by the BaseItemName read from the save model.
            gardenBed.BaseItemName = item.Names[0];
            _gardenBeds.Add(go.GetComponent<GardenBedController>());
            // The bed is also registered with the world objects pool as a ground-placed item when
            // it has an IBaseInteractive component.
            var interactive = go.GetComponent<Models.Interactive.Interfaces.IBaseInteractive>();
            if (interactive != null)
            {
                Models.MultiplayerWorld.WorldObjectsPool.AddGroundPlacedItem(interactive, -1);
            }
        }

        public GardenBedController PlaceGardenBed(Vector3 position, Vector3 rotation, string gardenBedPrefabName)
        {
            var pref = GetGardenBedByName(gardenBedPrefabName);
            var go = (GameObject)GameObject.Instantiate(pref);
            go.transform.position = position;
            // The position is set in world space, while the rotation is applied as local Euler
            // angles.
            go.transform.localEulerAngles = rotation;
            return go.GetComponent<GardenBedController>();
        }

        public void RemoveGardenBed(GardenBedController gardenBed)
        {
            if (_gardenBeds.Contains(gardenBed))
            {
                _gardenBeds.Remove(gardenBed);
            }
        }

        public GameObject GetPlantByName(string plantName)
        {
            // A cached prefab is returned without loading it again. A failed load is not cached,
            // so a missing prefab is retried on every call and returns null.
            if (_plantPrefabs.ContainsKey(plantName))
                return _plantPrefabs[plantName];

            var prefab = GameResourcesManager.LoadPrefabFromReference(plantName);
            if (prefab != null)
            {
                _plantPrefabs[plantName] = prefab;
                return prefab;
            }
            return null;
        }
        public GameObject GetGardenBedByName(string gardenBedName)
        {
            if (_gardenBedPrefabs.ContainsKey(gardenBedName))
                return _gardenBedPrefabs[gardenBedName];

            // The bed's prefab reference comes from its ItemFarming entry in the item pool, looked
            // up by name.
            var gItem = Models.FactoryManager.ItemBasePool.GetItem(gardenBedName) as Models.Items.ItemFarming;

            var prefab = GameResourcesManager.LoadPrefabFromReference(gItem.Prefab);
            if (prefab != null)
            {
                _gardenBedPrefabs[gardenBedName] = prefab;
                return prefab;
            }
            return null;
        }

        public List<GardenBedSaveModel> GetItemsToSerialize()
        {
            var retList = new List<GardenBedSaveModel>();
            foreach (var gardenBed in _gardenBeds)
            {
                // Destroyed beds compare equal to null in Unity and are skipped instead of being
                // serialized.
                if (gardenBed == null)
                    continue;
                retList.Add(gardenBed.GetModel());
            }
            return retList;
        }
    }
}
