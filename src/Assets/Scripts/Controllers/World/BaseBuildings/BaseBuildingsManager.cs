/*
 * Keeps the set of placed base buildings, creates the scene root that restored buildings are
 * parented to, and converts the buildings to save models and back. Initialize must run before
 * RestoreFromModel, which instantiates each saved building's prefab under that root, applies its
 * save model and registers it.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.BaseBuildingModels;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;

namespace Assets.Scripts.Controllers.World.BaseBuildings
{
    using Controllers.MainManagers;
    using UnityEngine;
    public class BaseBuildingsManager : MonoBehaviour
    {
        
        private GameObject _baseBuildingsRoot;
        /// <summary>
        /// Keyed by building instance, with the item or template name as the value; Dictionary.Add
        /// throws if the same building is added twice.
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
        
        /// <summary>
        /// Collects each registered building's save model; a model that is not a
        /// BaseBuildingSaveModel becomes a null entry through the as cast.
        /// </summary>
        public List<BaseBuildingSaveModel> GetItemsToSerialize()
        {
            List<BaseBuildingSaveModel> resultList = new List<BaseBuildingSaveModel>();
            foreach (var buildingData in _buildings)
            {
                resultList.Add(buildingData.Key.GetModel() as BaseBuildingSaveModel);
            }
            return resultList;
        }

        /// <summary>
        /// A null scene model restores nothing. Saved buildings whose template is null or has no
        /// prefab are skipped; the rest get their saved state applied before being registered under
        /// the template's first name.
        /// </summary>
        public void RestoreFromModel(SceneSaveModel sceneSaveModel)
        {
            if (sceneSaveModel == null) return;
            
            foreach (var saveModel in sceneSaveModel.BaseBuildingItems)
            {
                var template = ModelsManager.ModelsData.BaseBuildingModels[saveModel.TemplateName];
                if (template == null) continue;
                
                if (!string.IsNullOrEmpty(template.BuildingPrefab))
                {
                    GameObject buildingGo = AssetResourcesManager.InstantiateFromReference(template.BuildingPrefab, _baseBuildingsRoot, false);
                    var baseBuilding = buildingGo.GetComponent<BaseBuilding>();
                    baseBuilding.SetModel(saveModel);
                    AddBuilding(template.Names[0], baseBuilding);
                }
            }
        }
    }
}
