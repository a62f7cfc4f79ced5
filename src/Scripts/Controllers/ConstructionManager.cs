/*
 * Keeps track of every construction placed in the world and spawns, registers, saves and restores
 * them. Initialize has to run first, because it creates the list and the root object that spawned
 * constructions are parented to. The Place methods instantiate the item's prefab, initialize the
 * ConstructionObject and register it in both a list and an id lookup. The restore passes use that
 * id lookup to relink parents to children and to add custom objects. Restoring runs three passes
 * over the same save list in a fixed order and then switches construction mode off for every
 * registered object.
 */
using Models;
using Models.Items;
using Models.MapConstructions;
using Controllers.World;
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Controllers
{
    public class ConstructionManager : MonoBehaviour
    {
        /// <summary>
        /// Holds registered constructions in placement order; it is null until Initialize runs.
        /// </summary>
        public List<ConstructionObject> Constructions { get; private set; }
        public PlayerConstructionsManager PlayerConstructionsManager;

        private GameObject _constructionsRoot;
        /// <summary>
        /// Maps each construction's common id to its object for the restore passes. A second object
        /// with an id already present replaces the first entry here, while the list keeps both.
        /// </summary>
        private Dictionary<string, ConstructionObject> _constructionsIds = new Dictionary<string, ConstructionObject>();

        public void Initialize(PlayerConstructionsManager playerConstructionsManager)
        {
            PlayerConstructionsManager = playerConstructionsManager;
            Constructions = new List<ConstructionObject>();

            // The root is created with no parent, so it sits at the scene's top level;
            // ManualDestroy removes it together with every construction beneath it.
            _constructionsRoot = AssetResourcesManager.CreateEmptyGameObject("ConstructionsRoot", null);
        }

        public GameObject GetConstructionsRoot()
        {
            return _constructionsRoot;
        }

        public void AddConstructionObjectToList(ConstructionObject constructionObject)
        {
            Constructions.Add(constructionObject);
            // An object added here goes into both collections, so GetSerializedConstructionObjects
            // saves it and the restore passes can find it by id.
            _constructionsIds[constructionObject.GetCommonId()] = constructionObject;
        }

        public void RemoveConstructionObjectFromList(ConstructionObject constructionObject)
        {
            Constructions.Remove(constructionObject);
            // The id entry is removed by key, whichever object it currently points to.
            _constructionsIds.Remove(constructionObject.GetCommonId());
        }

        /// <summary>
        /// Applies the same flag to every registered construction; objects spawned by
        /// CreateConstructionObject and never registered are not reached.
        /// </summary>
        public void SetConstructionMode(bool enable)
        {
            foreach (var constructionObject in Constructions)
            {
                constructionObject.EnableConstructionMode(enable);
            }
        }

        /// <summary>
        /// Only spawns the prefab under the root, with the rotation given as Euler degrees. Unlike
        /// the Place methods it neither calls Initialize nor registers the object, so the caller
        /// must do both if the object is to be saved.
        /// </summary>
        public ConstructionObject CreateConstructionObject(ItemBase constructionItem, Vector3 spawnPosition, Vector3 spawnRotation)
        {
            var go = AssetResourcesManager.InstantiateFromReferenceGlobal(constructionItem.PrefabsProperties.Prefab, _constructionsRoot, spawnPosition, Vector3.one, Quaternion.Euler(spawnRotation));
            var constructionObj = go.GetComponent<ConstructionObject>();

            return constructionObj;
        }

        /// <summary>
        /// Spawns the real construction at the template's world position and local rotation, then
        /// initializes and registers it; the template object itself is left untouched.
        /// </summary>
        public ConstructionObject PlaceConstructionObjectFromTemplate(GameObject templateGo, ItemBase constructionItem)
        {
            var targetPosition = templateGo.transform.position;
            var targetRotation = templateGo.transform.localRotation;

            var go = AssetResourcesManager.InstantiateFromReferenceGlobal(constructionItem.PrefabsProperties.Prefab, _constructionsRoot, targetPosition, Vector3.one, targetRotation);
            var constructionObj = go.GetComponent<ConstructionObject>();

            constructionObj.Initialize(constructionItem);
            AddConstructionObjectToList(constructionObj);

            return constructionObj;
        }

        public ConstructionObject PlaceConstructionObjectOnSelectedPlacer(ConstructionPartPlacer placer, ItemBase constructionItem, float placingAngle = 0)
        {
            // The object is instantiated at the placer's own origin with no local offset or
            // rotation, so it starts exactly at the placer's pose.
            var constructionObjectGo = AssetResourcesManager.InstantiateFromReferenceLocal(constructionItem.PrefabsProperties.Prefab, placer.gameObject, Vector3.zero, Vector3.one, Quaternion.identity);
            // Assigning transform.parent keeps the world pose, so the object stays at the placer
            // while it moves under the shared root.
            constructionObjectGo.transform.parent = _constructionsRoot.transform;

            var euler = constructionObjectGo.transform.localEulerAngles;
            // Only yaw is replaced, now relative to the root, and pitch and roll from the placer
            // remain. For example, a placingAngle of 90 turns the object to 90 degrees about the
            // root's up axis, whatever yaw the placer had.
            euler.y = placingAngle;
            constructionObjectGo.transform.localEulerAngles = euler;

            var constructionObject = constructionObjectGo.GetComponent<ConstructionObject>();
            // The placer is told about the object before Initialize and registration run.
            placer.PlaceObject(constructionObject);

            constructionObject.Initialize(constructionItem);
            AddConstructionObjectToList(constructionObject);

            return constructionObject;
        }

        public List<ConstructionObjectSaveModel> GetSerializedConstructionObjects()
        {
            var constructionObjectsModels = new List<ConstructionObjectSaveModel>();

            foreach (var constructionObject in Constructions)
            {
                // The as cast gives a null entry for any model that is not a
                // ConstructionObjectSaveModel.
                constructionObjectsModels.Add(constructionObject.GetModel() as ConstructionObjectSaveModel);
            }
            return constructionObjectsModels;
        }

        public void RestoreAllConstructionsFromSaveModel(List<ConstructionObjectSaveModel> constructionObjectsSaveModels)
        {
            // A null list restores nothing and leaves construction mode unchanged.
            if (constructionObjectsSaveModels == null)
            {
                return;
            }

            // Every object must exist and be registered before links are made, since a child may
            // be listed before its parent; custom objects are placed last, after the hierarchy is
            // linked.
            RestoreMainConstructionsFromSaveModel(constructionObjectsSaveModels);
            RestoreMainConstructionsLinks(constructionObjectsSaveModels);
            RestoreCustomConstructionsFromSaveModel(constructionObjectsSaveModels);

            SetConstructionMode(false);
        }

        private void RestoreMainConstructionsFromSaveModel(List<ConstructionObjectSaveModel> constructionObjectsSaveModels)
        {
            foreach (var consObject in constructionObjectsSaveModels)
            {
                var consItem = FactoryManager.ItemBasePool.GetItem(consObject.BaseItemName);
                // Entries whose item is unknown or has no prefab are skipped with no log, and
                // nothing is given to the player.
                if (consItem != ItemBase.ItemBaseNull && !string.IsNullOrEmpty(consItem.PrefabsProperties.Prefab))
                {
                    var go = AssetResourcesManager.InstantiateFromReferenceGlobal(consItem.PrefabsProperties.Prefab, _constructionsRoot, consObject.Position, Vector3.one, Quaternion.Euler(consObject.Rotation));
                    var goObject = go.GetComponent<ConstructionObject>();

                    try
                    {
                        goObject.SetModel(consObject);
                    }
                    catch (Exception e)
                    {
                        // When SetModel fails, the half-built object is destroyed and one unit of
                        // the item goes to the player's inbox, so the saved construction is not
                        // lost; the object is never registered.
                        Object.Destroy(goObject.gameObject);
                        TryAddItemToPlayerInbox(consItem); //Если не можем установить модельку, то отправляем игроку в инвентарь 

                        Debug.LogError(e);
                        continue;
                    }

                    AddConstructionObjectToList(goObject);
                }
            }
        }
        
        private void RestoreMainConstructionsLinks(List<ConstructionObjectSaveModel> constructionObjectsSaveModels)
        {
            foreach (var consObject in constructionObjectsSaveModels)
            {
                // A link is made only when both the child and its parent were restored in the
                // first pass; top-level entries and entries with a missing end are skipped.
                if (!string.IsNullOrEmpty(consObject.ParentId) && _constructionsIds.ContainsKey(consObject.Id) && _constructionsIds.ContainsKey(consObject.ParentId))
                {
                    _constructionsIds[consObject.ParentId].UpdateLinkToChild(_constructionsIds[consObject.Id], consObject.ParentPlacerId);
                }
            }
        }

        private void RestoreCustomConstructionsFromSaveModel(List<ConstructionObjectSaveModel> constructionObjectsSaveModels)
        {
            foreach (var consObject in constructionObjectsSaveModels)
            {
                // Entries without custom objects are skipped, and so are those whose construction
                // failed to restore.
                if (consObject.CustomObjects.Count > 0 && _constructionsIds.ContainsKey(consObject.Id))
                {
                    var mainConsObject = _constructionsIds[consObject.Id];
                    mainConsObject.PlaceCustomObjects(consObject.CustomObjects);
                }
            }
        }

        public void ManualDestroy()
        {
            if (_constructionsRoot != null)
            {
                // Destroying the root also takes down every construction parented under it.
                Destroy(_constructionsRoot);
            }
            Destroy(gameObject);
        }
        
        public static string GenerateId()
        {
            // Joins the current UTC tick count with a random number from 0 to 999 as text, with no
            // padding. For example, ticks 5000 and random 42 give "500042".
            return DateTime.UtcNow.Ticks + UnityEngine.Random.Range(0, 1000).ToString();
        }

        private void TryAddItemToPlayerInbox(ItemBase item)
        {
            // Adds a single unit of the item to the player's inbox, reached through the global
            // game manager.
            GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.PlayerController.InboxController.AddToInventory(item, 1);
        }
    }
}
