/*
 * Keeps the base buildings in the scene with their item names, for saving and restoring.
 * Initialize must run first: it creates the empty root object that restored buildings are
 * instantiated under. GetItemsToSerialize collects each registered building's save model.
 * RestoreFromModel instantiates a prefab for each saved building and hands it the saved model.
 * ManualDestroy removes the root and then this manager.
 */
using System.Collections.Generic;
using Controllers.MainManagers;
using Controllers.World.Base;
using Models.Interactive;
using Models.Items;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.World.BaseBuildings
{
    public class BaseBuildingsManager : MonoBehaviour
    {
        private GameObject _baseBuildingsRoot;
        /// <summary>
        /// Keyed by the building itself, so adding the same building twice throws from
        /// Dictionary.Add.
        /// </summary>
        private Dictionary<BaseBuilding, string> _buildings = new Dictionary<BaseBuilding, string>();

        public void Initialize()
        {
            _baseBuildingsRoot = new GameObject("BaseBuildingsRoot");
            _baseBuildingsRoot.transform.position = Vector3.zero;
            _baseBuildingsRoot.transform.localScale = Vector3.one;
            _baseBuildingsRoot.transform.rotation = Quaternion.identity;
        }

        public void AddBuilding(string itemName, BaseBuilding buildingToAdd)
        {
            _buildings.Add(buildingToAdd, itemName);
        }
        
        public void AddBuilding(ItemBase item, BaseBuilding buildingToAdd)
        {
            _buildings.Add(buildingToAdd, item.Names[0]);
        }
        
        public void RemoveBuilding(BaseBuilding buildingToRemove)
        {
        }
        
        public List<BaseBuildingSaveModel> GetItemsToSerialize()
        {
            List<BaseBuildingSaveModel> savedItems = new List<BaseBuildingSaveModel>();
            foreach (var keyVal in _buildings)
            {
                // An entry whose model is not a BaseBuildingSaveModel becomes null in the list.
                savedItems.Add(keyVal.Key.GetModel() as BaseBuildingSaveModel);
            }
            return savedItems;
        }
        
        public void RestoreFromModel(SceneSaveModel sceneSaveModel)
        {
            if (sceneSaveModel != null)
            {
                foreach (var model in sceneSaveModel.BaseBuildingItems)
                {
                    var buildingItemTemplate = ModelsManager.ModelsData.BaseBuildingModels[model.TemplateName];
                    // Saved buildings whose template is null, or has no BuildingPrefab, are
                    // skipped and not registered.
                    if(buildingItemTemplate == null) continue;
                    
                    if (!string.IsNullOrEmpty(buildingItemTemplate.BuildingPrefab))
                    {
                        var itemObj = AssetResourcesManager.InstantiateFromReference(buildingItemTemplate.BuildingPrefab, _baseBuildingsRoot);
                        var worldBaseBuilding = itemObj.GetComponent<BaseBuilding>();
                        worldBaseBuilding.SetModel(model);
                        // A restored building is registered under its template's first name.
                        AddBuilding(buildingItemTemplate.Names[0], worldBaseBuilding);
                    }
                }
            }
        }

        public void ManualDestroy()
        {
            if (_baseBuildingsRoot != null)
            {
                Destroy(_baseBuildingsRoot);
            }

            Destroy(gameObject);
        }
    }
}
