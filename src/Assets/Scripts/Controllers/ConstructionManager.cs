/*
 * Keeps the runtime set of placed construction objects as a list and as a dictionary keyed by each
 * object's common id, and spawns their prefabs under one shared root GameObject. Initialize must
 * run first, because it creates the list and the root that every spawn and registration call uses.
 * The placement methods instantiate a prefab, initialize it with its item and register it, while
 * CreateConstructionObject only instantiates. Saving maps each registered object to its save
 * model. Restoring rebuilds objects in three passes (spawn and register, relink children to
 * parents by id, place custom objects) and then turns construction mode off.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MapConstructions;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class ConstructionManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Initialize; the restore pass adds each spawned GameObject and its save model to
        /// this manager's GameObjectWithSaveModels.
        /// </summary>
        public PlayerConstructionsManager PlayerConstructionsManager;
        public List<ConstructionObject> Constructions { get; private set; }

        private GameObject _constructionsRoot;
        /// <summary>
        /// Id lookup that the restore passes use to resolve parent and child links; it is filled
        /// only through AddConstructionObjectToList.
        /// </summary>
        private Dictionary<string, ConstructionObject> _constructionsIds = new Dictionary<string, ConstructionObject>();

        public void Initialize(PlayerConstructionsManager playerConstructionsManager)
        {
            PlayerConstructionsManager = playerConstructionsManager;
            Constructions = new List<ConstructionObject>();
            _constructionsRoot = AssetResourcesManager.CreateEmptyGameObject("ConstructionsRoot", null);
        }

        public GameObject GetConstructionsRoot()
        {
            return _constructionsRoot;
        }

        public void AddConstructionObjectToList(ConstructionObject constructionObject)
        {
            Constructions.Add(constructionObject);
            // The indexer is used instead of Add, so a repeated common id replaces the older
            // mapping instead of throwing, while the list keeps both objects.
            _constructionsIds[constructionObject.GetCommonId()] = constructionObject;
        }

        public void RemoveConstructionObjectFromList(ConstructionObject constructionObject)
        {
            Constructions.Remove(constructionObject);
            _constructionsIds.Remove(constructionObject.GetCommonId());
        }

        public void SetConstructionMode(bool enable)
        {
            foreach (ConstructionObject constructionObject in Constructions)
            {
                constructionObject.EnableConstructionMode(enable);
            }
        }

        /// <summary>
        /// Only instantiates at a world position with an Euler rotation under the root; the result
        /// is neither initialized nor registered, so saving and SetConstructionMode skip it unless
        /// the caller registers it.
        /// </summary>
        public ConstructionObject CreateConstructionObject(ItemBase constructionItem, Vector3 spawnPosition, Vector3 spawnRotation)
        {
            GameObject obj = AssetResourcesManager.InstantiateFromReferenceGlobal(constructionItem.PrefabsProperties.Prefab, _constructionsRoot, spawnPosition, Vector3.one, Quaternion.Euler(spawnRotation));
            ConstructionObject constructionObject = obj.GetComponent<ConstructionObject>();
            return constructionObject;
        }

        public ConstructionObject PlaceConstructionObjectFromTemplate(GameObject templateGo, ItemBase constructionItem)
        {
            Vector3 position = templateGo.transform.position;
            // The template's local rotation is passed unchanged as the rotation for the new
            // object.
            Quaternion rotation = templateGo.transform.localRotation;

            GameObject obj = AssetResourcesManager.InstantiateFromReferenceGlobal(constructionItem.PrefabsProperties.Prefab, _constructionsRoot, position, Vector3.one, rotation);

            ConstructionObject constructionObject = obj.GetComponent<ConstructionObject>();
            constructionObject.Initialize(constructionItem);
            AddConstructionObjectToList(constructionObject);
            return constructionObject;
        }

        public ConstructionObject PlaceConstructionObjectOnSelectedPlacer(ConstructionPartPlacer placer, ItemBase constructionItem, float placingAngle = 0.0f)
        {
            // The object is first spawned at the placer's origin with identity rotation, then
            // reparented to the shared root; Unity's parent setter keeps the world pose, so it
            // stays at the placer.
            GameObject obj = AssetResourcesManager.InstantiateFromReferenceLocal(constructionItem.PrefabsProperties.Prefab, placer.gameObject, Vector3.zero, Vector3.one, Quaternion.identity);
            obj.transform.parent = _constructionsRoot.transform;
            // Only the Y angle is replaced, in local angles relative to the root; for example,
            // placingAngle 90 gives a quarter turn about Y and keeps any X and Z tilt.
            Vector3 angles = obj.transform.localEulerAngles;
            angles.y = placingAngle;
            obj.transform.localEulerAngles = angles;
            ConstructionObject constructionObject = obj.GetComponent<ConstructionObject>();
            // The placer receives the object before Initialize and registration run.
            placer.PlaceObject(constructionObject);

            constructionObject.Initialize(constructionItem);
            AddConstructionObjectToList(constructionObject);
            return constructionObject;
        }

        public List<ConstructionObjectSaveModel> GetSerializedConstructionObjects()
        {
            List<ConstructionObjectSaveModel> list = new List<ConstructionObjectSaveModel>();
            foreach (ConstructionObject constructionObject in Constructions)
            {
                // The as cast yields null for any model that is not a ConstructionObjectSaveModel,
                // so the returned list can hold null entries.
                list.Add(constructionObject.GetModel() as ConstructionObjectSaveModel);
            }

            return list;
        }

        public void RestoreAllConstructionsFromSaveModel(List<ConstructionObjectSaveModel> constructionObjectsSaveModels)
        {
            // A null list returns early and leaves construction mode as it was.
            if (constructionObjectsSaveModels == null)
            {
                return;
            }

            // The order is required: the link pass looks up both child and parent in
            // _constructionsIds, so every object must already be registered, and custom objects
            // are placed only after the links exist.
            RestoreMainConstructionsFromSaveModel(constructionObjectsSaveModels);
            RestoreMainConstructionsLinks(constructionObjectsSaveModels);
            RestoreCustomConstructionsFromSaveModel(constructionObjectsSaveModels);

            SetConstructionMode(false);
        }

        private void RestoreMainConstructionsFromSaveModel(List<ConstructionObjectSaveModel> constructionObjectsSaveModels)
        {
            foreach (ConstructionObjectSaveModel constructionObjectsSaveModel in constructionObjectsSaveModels)
            {
                // The item is found by its saved base name; its prefab and the saved position and
                // rotation rebuild the object.
                ItemBase constructionItem = FactoryManager.ItemBasePool.GetItem(constructionObjectsSaveModel.BaseItemName);
                GameObject constructionGo = AssetResourcesManager.InstantiateFromReferenceGlobal(constructionItem.PrefabsProperties.Prefab, _constructionsRoot, constructionObjectsSaveModel.Position, Vector3.one, Quaternion.Euler(constructionObjectsSaveModel.Rotation));
                ConstructionObject constructionObject = constructionGo.GetComponent<ConstructionObject>();
                // The link and custom passes look this object up by the model's Id, so the common
                // id registered next must equal that Id.
                constructionObject.SetModel(constructionObjectsSaveModel);
                AddConstructionObjectToList(constructionObject);
                PlayerConstructionsManager.GameObjectWithSaveModels.Add(constructionGo, constructionObjectsSaveModel);
            }
        }

        private void RestoreMainConstructionsLinks(List<ConstructionObjectSaveModel> constructionObjectsSaveModels)
        {
            foreach (ConstructionObjectSaveModel constructionObjectsSaveModel in constructionObjectsSaveModels)
            {
                // Models with a null or empty ParentId are roots and are skipped; an id missing
                // from the dictionary throws KeyNotFoundException.
                if (!string.IsNullOrEmpty(constructionObjectsSaveModel.ParentId))
                {
                    ConstructionObject thisObject = _constructionsIds[constructionObjectsSaveModel.Id];
                    _constructionsIds[constructionObjectsSaveModel.ParentId].UpdateLinkToChild(thisObject, constructionObjectsSaveModel.ParentPlacerId);
                }
            }
        }

        private void RestoreCustomConstructionsFromSaveModel(List<ConstructionObjectSaveModel> constructionObjectsSaveModels)
        {
            foreach (ConstructionObjectSaveModel constructionObjectsSaveModel in constructionObjectsSaveModels)
            {
                // A model whose CustomObjects is null throws here.
                if (constructionObjectsSaveModel.CustomObjects.Count > 0)
                {
                    ConstructionObject thisObject = _constructionsIds[constructionObjectsSaveModel.Id];
                    thisObject.PlaceCustomObjects(constructionObjectsSaveModel.CustomObjects);
                }
            }
        }

        /// <summary>
        /// Concatenates the current UTC tick count with a random number from 0 to 999 as decimal
        /// text; for example, ticks 5000 and a roll of 42 give "500042".
        /// </summary>
        public static string GenerateId()
        {
            return DateTime.UtcNow.Ticks + UnityEngine.Random.Range(0, 1000).ToString();
        }
    }
}
