/*
 * Spawns, tracks, restores and serializes items that are placed on the ground, all parented under
 * one root object. Initialize must run before any placement, because spawning parents new
 * instances under _groundItemsRoot. PlacedItems is the registry that serialization and the gravity
 * setting iterate over. Loading saved items falls back to a default placement when restoring an
 * item's state throws, and items saved below y = 0 are returned to the inbox rather than placed.
 */
using System;
using System.Collections.Generic;
using Controllers.World;
using static Models.FactoryManager;
using Models.Interactive;
using Models.Items;
using Models.MultiplayerWorld;
using Models.SaveModels;
using UnityEngine;

namespace Controllers
{
    public class GroundPlacedItemsManager : MonoBehaviour
    {
        private GameObject _groundItemsRoot;
        private PlayerConstructionsManager _playerConstructionsManager;
        /// <summary>
        /// Maps each tracked item to the first entry of its base item's Names. Dictionary.Add
        /// throws if the same item is added twice.
        /// </summary>
        public Dictionary<GroundPlacedBase, string> PlacedItems = new Dictionary<GroundPlacedBase, string>();

        public void Initialize(PlayerConstructionsManager playerConstructionsManager)
        {
            _playerConstructionsManager = playerConstructionsManager;
            _groundItemsRoot = AssetResourcesManager.CreateEmptyGameObject("GroundPlacedItemsRoot");
        }

        /// <summary>
        /// Returns null without tracking anything when the template has no prefab or is
        /// ItemBaseNull. Otherwise it positions the item, initializes it, and then registers it.
        /// </summary>
        public GroundPlacedBase PlaceGroundPlacedObjectFromTemplate(ItemBase itemBase, Vector3 position,
            Vector3 eulerAngles)
        {
            GroundPlacedBase objectModel = SpawnGroundPlacedItem(itemBase);
            if (objectModel != null)
            {
                objectModel.CachedTransform.position = position;
                objectModel.CachedTransform.eulerAngles = eulerAngles;
                objectModel.Initialize(itemBase);
                PlacedItems.Add(objectModel, objectModel.BaseItem.Names[0]);
            }

            return objectModel;
        }

        /// <summary>
        /// Every spawned item is also registered in WorldObjectsPool, whether or not its caller
        /// later adds it to PlacedItems.
        /// </summary>
        private GroundPlacedBase SpawnGroundPlacedItem(ItemBase itemBase)
        {
            if (itemBase != ItemBase.ItemBaseNull && !string.IsNullOrEmpty(itemBase.PrefabsProperties.Prefab))
            {
                GameObject objectPrefab =
                    AssetResourcesManager.InstantiateFromReference(itemBase.PrefabsProperties.Prefab, _groundItemsRoot);
                GroundPlacedBase objectModel = objectPrefab.GetComponent<GroundPlacedBase>();
                WorldObjectsPool.AddGroundPlacedItem(objectModel);
                return objectModel;
            }
            return null;
        }

        /// <summary>
        /// A null list is a no-op. Entries whose template does not spawn are skipped silently.
        /// </summary>
        public void PlaceSavedItems(List<GroundItemSaveModel> items)
        {
            if (items == null)
                return;

            foreach (GroundItemSaveModel itemSaveModel in items)
            {
                ItemBase itemBase = ItemBasePool.GetItem(itemSaveModel.TemplateName);
                GroundPlacedBase objectModel = SpawnGroundPlacedItem(itemBase);
                if (objectModel != null)
                {
                    try
                    {
                        objectModel.SetModel(itemSaveModel);
                    }
                    catch (Exception e)
                    {
                        // On failure the half-restored object is destroyed, and a fresh one is
                        // placed from the template at the saved position and rotation, without the
                        // saved state.
                        Debug.LogError(e);
                        Destroy(objectModel.gameObject);
                        TryPlaceWithDefaultData(itemBase, itemSaveModel);
                        continue;
                    }

                    // An item restored below y = 0 is moved, together with its contents, to the
                    // inbox and destroyed, so it is never tracked.
                    if (objectModel.CachedTransform.position.y < 0f)
                    {
                        objectModel.AddAllItemsAndSelfToInboxAndDestroy();
                    }
                    else
                    {
                        PlacedItems.Add(objectModel, objectModel.BaseItem.Names[0]);
                    }
                        
                }
            }
        }

        public void RemoveGroundPlacedItem(GroundPlacedBase groundPlaced)
        {
            if(PlacedItems.ContainsKey(groundPlaced))
            {
                PlacedItems.Remove(groundPlaced);
            }
        }

        /// <summary>
        /// Keys that compare equal to null are skipped. The result follows the dictionary's
        /// enumeration order.
        /// </summary>
        public List<GroundItemSaveModel> GetItemsToSerialize()
        {
            var allModels = new List<GroundItemSaveModel>();
            foreach (var itemPair in PlacedItems)
            {
                if(itemPair.Key == null)
                    continue;
                var groundPlacedItem = itemPair.Key;
                GroundItemSaveModel itemSaveModel = groundPlacedItem.GetModel() as GroundItemSaveModel;
                allModels.Add(itemSaveModel);
            }
            return allModels;
        }

        /// <summary>
        /// Destroys the items root, and with it the spawned items parented under it, and then this
        /// manager.
        /// </summary>
        public void ManualDestroy()
        {
            if(_groundItemsRoot != null)
                Destroy(_groundItemsRoot);
            Destroy(gameObject);
        }

        public void ApplyGravitySetting(bool useGroundplacedRigidbody)
        {
            foreach (var pair in PlacedItems)
            {
                pair.Key.UpdateRigidbodyState(useGroundplacedRigidbody);
            }
        }

        /// <summary>
        /// The fallback placement is wrapped in its own try so that a second failure is only logged
        /// and loading continues.
        /// </summary>
        private void TryPlaceWithDefaultData(ItemBase itemBase, GroundItemSaveModel saveModel)
        {
            try
            {
                if (itemBase != ItemBase.ItemBaseNull && saveModel != null)
                {
                    PlaceGroundPlacedObjectFromTemplate(itemBase, saveModel.Position, saveModel.Rotation);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }
}
