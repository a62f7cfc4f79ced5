/*
 * Spawns prefabs for items placed on the ground under one shared root object, and records each
 * spawned object with the first of its item's names so the set can later be saved. Initialize must
 * run before any placement, because it creates the root that every spawn is parented to. Placing
 * from a template and restoring from save data both go through SpawnGroundPlacedItem, which also
 * registers the component with WorldObjectsPool. Restored items are also entered, with their save
 * models, into the constructions manager's object-to-model map.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MultiplayerWorld;
using Assets.Scripts.Models.SaveModels;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class GroundPlacedItemsManager : MonoBehaviour
    {
        private GameObject _groundItemsRoot;
        private PlayerConstructionsManager _playerConstructionsManager;

        /// <summary>
        /// Keys are the spawned GameObjects and values are BaseItem.Names[0]. Entries are added
        /// here but never removed, so GetItemsToSerialize skips keys whose Unity objects were
        /// destroyed and now compare equal to null.
        /// </summary>
        public Dictionary<GameObject, string> PlacedItems = new Dictionary<GameObject, string>();

        public void Initialize (PlayerConstructionsManager playerConstructionsManager)
        {
            _playerConstructionsManager = playerConstructionsManager;
            _groundItemsRoot = AssetResourcesManager.CreateEmptyGameObject("GroundPlacedItemsRoot");
        }

        /// <summary>
        /// Returns null, and records nothing, when the item is null or has no prefab reference. The
        /// name stored in PlacedItems is read only after Initialize(itemBase) has run on the
        /// component.
        /// </summary>
        public GroundPlacedBase PlaceGroundPlacedObjectFromTemplate (ItemBase itemBase,
                                                                       Vector3 position,
                                                                       Vector3 eulerAngles)
        {
            var groundObject = SpawnGroundPlacedItem(itemBase);
            if (groundObject != null)
            {
                groundObject.CachedTransform.position = position;
                groundObject.CachedTransform.eulerAngles = eulerAngles;
                groundObject.Initialize(itemBase);

                PlacedItems.Add(groundObject.gameObject, groundObject.BaseItem.Names[0]);
            }
            return groundObject;
        }

        /// <summary>
        /// Null is returned for a null item or a null or empty prefab string. Otherwise the
        /// instance is created under _groundItemsRoot, so Initialize must already have been called.
        /// </summary>
        private GroundPlacedBase SpawnGroundPlacedItem(ItemBase itemBase)
        {
            if (itemBase != null && !string.IsNullOrEmpty(itemBase.PrefabsProperties.Prefab))
            {
                var placedItem = AssetResourcesManager.InstantiateFromReference(itemBase.PrefabsProperties.Prefab,
                    _groundItemsRoot, false);
                var placedElement = placedItem.GetComponent<GroundPlacedBase>();
                WorldObjectsPool.AddGroundPlacedItem(placedElement);
                return placedElement;
            }
            return null;
        }

        /// <summary>
        /// A null list does nothing. Entries whose template name gives no item, or an item without
        /// a prefab, are skipped. Restored objects receive their model through SetModel rather than
        /// through Initialize.
        /// </summary>
        public void PlaceSavedItems(List<GroundItemSaveModel> items)
        {
            if (items == null)
                return;
            foreach (var model in items)
            {
                ItemBase item = FactoryManager.ItemBasePool.GetItem(model.TemplateName);
                var groundObject = SpawnGroundPlacedItem(item);
                if (groundObject != null)
                {
                    groundObject.SetModel(model);
                    PlacedItems.Add(groundObject.gameObject, groundObject.BaseItem.Names[0]);

                    _playerConstructionsManager.GameObjectWithSaveModels.Add(groundObject.gameObject, model);
                }
            }
        }

        /// <summary>
        /// Builds the save list from the live objects' own GetModel results. The as cast yields
        /// null for any model that is not a GroundItemSaveModel, and that null is still added to
        /// the list.
        /// </summary>
        public List<GroundItemSaveModel> GetItemsToSerialize()
        {
            List<GroundItemSaveModel> itemList = new List<GroundItemSaveModel>();
            foreach (var placedItem in PlacedItems)
            {
                if (placedItem.Key == null)
                    continue;
                var groundPlacedItem = placedItem.Key.GetComponent<GroundPlacedBase>();
                var model = groundPlacedItem.GetModel() as GroundItemSaveModel;
                itemList.Add(model);
            }
            return itemList;
        }
    }
}
