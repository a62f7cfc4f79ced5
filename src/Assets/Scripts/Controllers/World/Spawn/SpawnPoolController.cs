/*
 * Pools resource producers and world items so that placers can show and hide them without creating
 * new objects each time. Each placer maps to the object currently at its position. When a placer
 * is disabled or its item is collected, the object goes to a free list keyed by producer type or
 * item name. The next request for that key reuses the oldest free object before it instantiates a
 * new one. Initialize must run first because new objects are parented under the roots it creates.
 */
using System.Collections.Generic;
using Controllers.World.Base;
using Controllers.World.Underwater;
using Models;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace Controllers.World.Spawn
{
    public class SpawnPoolController: MonoBehaviour
    {
        private GameManager _gameManager;
        private GameObject _poolObjectsRoot;
        private GameObject _resourceProducersRoot;
        private GameObject _worldItemsRoot;
        private GameObject _animalsRoot;

        private Dictionary<ResourceProducerWorldPlacer, BaseWorldObject> _producerPlacers = new Dictionary<ResourceProducerWorldPlacer, BaseWorldObject>();
        private Dictionary<ResourceProducerType, List<BaseWorldObject>> _freeResourceProducers = new Dictionary<ResourceProducerType, List<BaseWorldObject>>();
        private Dictionary<WorldItemSpawnPlacer, WorldItem> _worldItemPlacers = new Dictionary<WorldItemSpawnPlacer, WorldItem>();
        private Dictionary<string, List<WorldItem>> _freeItems=new Dictionary<string, List<WorldItem>>();
        
        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            // All roots start at the origin, and the three category roots are children of
            // PoolObjectsRoot.
            _poolObjectsRoot = CreateRootObject("PoolObjectsRoot",null);
            _resourceProducersRoot = CreateRootObject("ResourceProducersRoot", _poolObjectsRoot.transform);
            _worldItemsRoot = CreateRootObject("WorldItemsRoot", _poolObjectsRoot.transform);
            _animalsRoot = CreateRootObject("AnimalsRoot", _poolObjectsRoot.transform);
        }

        private GameObject CreateRootObject(string objName,Transform rootTransform)
        {
            var go=new GameObject(objName);
            go.transform.position = Vector3.zero;
            go.transform.rotation= Quaternion.identity;
            if (rootTransform != null)
            {
                go.transform.parent = rootTransform;
            }
            return go;
        }

        #region ResourceProducerWorldPlacer
        public void EnableProducerPlacerAndAddResourceProducerToIt(ResourceProducerWorldPlacer producerPlacer)
        {
            
            // A placer that already has a producer keeps it, so enabling it twice does not take a
            // second producer from the pool.
            if (!_producerPlacers.ContainsKey(producerPlacer))
            {
                _producerPlacers[producerPlacer] = GetFreeResourceProducerFromPool(producerPlacer.ProducerType);
                _producerPlacers[producerPlacer].transform.position = producerPlacer.Position;
            }
        }

        public void RemoveResourceProducerFromPlacerAndAddToPool(ResourceProducerWorldPlacer producerPlacer)
        {
            if (_producerPlacers.ContainsKey(producerPlacer))
            {
                // The producer is pooled before the mapping is removed because
                // AddFreeResProducerToPool reads it through that mapping.
                AddFreeResProducerToPool(producerPlacer);
                _producerPlacers.Remove(producerPlacer);
            }
        }

        private void AddFreeResProducerToPool(ResourceProducerWorldPlacer producerPlacer)
        {
            // A returned producer stays active and is only moved to the origin. A null entry is
            // dropped without being pooled.
            if (_producerPlacers[producerPlacer] != null)
            {
                if (!_freeResourceProducers.ContainsKey(producerPlacer.ProducerType))
                {
                    _freeResourceProducers[producerPlacer.ProducerType] = new List<BaseWorldObject>();
                }
                _freeResourceProducers[producerPlacer.ProducerType].Add(_producerPlacers[producerPlacer]);
                _producerPlacers[producerPlacer].transform.position = Vector3.zero;
            }
        }

        private BaseWorldObject GetFreeResourceProducerFromPool(ResourceProducerType producerType)
        {

            // Free producers are taken from the front of the list, so the producer that was
            // returned first is reused first.
            if (_freeResourceProducers.ContainsKey(producerType) && _freeResourceProducers[producerType].Count>0)
            {
                var retWorldObject= _freeResourceProducers[producerType][0];
                _freeResourceProducers[producerType].RemoveAt(0);
                return retWorldObject;
            }
            // When no producer of this type is free, a new one is built from the type's template
            // prefab and initialized through IInitializable.
            var producerTemplate = FactoryManager.ResourceProducerTemplatesPool.GetTemplate(producerType);
            BaseWorldObject worldObject = GameResourcesManager.InstantiateFromReference(producerTemplate.DefaultPrefab).GetComponent<BaseWorldObject>();
            worldObject.GetComponent<IInitializable>().Init(_gameManager);
            worldObject.transform.parent = _resourceProducersRoot.transform;
            return worldObject;
        }

        #endregion

        #region WorldItemSpawnPlacer

        public void EnableWorldItemPlacerAndPlaceItemInIt(WorldItemSpawnPlacer itemPlacer)
        {
            // A collected placer, or a placer that already holds an item, gets nothing new.
            if (!itemPlacer.IsCollected&&!_worldItemPlacers.ContainsKey(itemPlacer))
            {
                _worldItemPlacers[itemPlacer] = GetFreeWorldItemFromPool(itemPlacer.ItemName);
                _worldItemPlacers[itemPlacer].transform.position = itemPlacer.Position;
            }
        }

        public void DisableWorldItemPlacerAndAddItemToPool(WorldItemSpawnPlacer itemPlacer)
        {
            if (_worldItemPlacers.ContainsKey(itemPlacer))
            {
                // A collected placer's item was already pooled by RemoveWorldItemFromPlacer, so
                // only the mapping is dropped here.
                if (!itemPlacer.IsCollected)
                {
                    AddFreeWorldItemFromPlacerToPool(itemPlacer);

                }
                _worldItemPlacers.Remove(itemPlacer);
            }
        }
        /// <summary>
        /// Finds the uncollected placer that holds the given item, pools the item, marks that
        /// placer collected and returns true. The mapping stays until the placer is disabled.
        /// Returns false when no uncollected placer holds the item.
        /// </summary>
        public bool RemoveWorldItemFromPlacer(WorldItem wItem)
        {
            if (_worldItemPlacers.ContainsValue(wItem))
            {
                foreach (var worldItemPlacer in _worldItemPlacers)
                {
                    if (worldItemPlacer.Value == wItem && !worldItemPlacer.Key.IsCollected)
                    {
                        AddFreeWorldItemFromPlacerToPool(worldItemPlacer.Key);
                        worldItemPlacer.Key.IsCollected = true;
                        return true;
                    }
                }
            }
            return false;
        }

        private void AddFreeWorldItemFromPlacerToPool(WorldItemSpawnPlacer itemPlacer)
        {
            if (_worldItemPlacers[itemPlacer] != null)
            {
                if (!_freeItems.ContainsKey(itemPlacer.ItemName))
                {
                    _freeItems[itemPlacer.ItemName] = new List<WorldItem>();
                }
                _freeItems[itemPlacer.ItemName].Add(_worldItemPlacers[itemPlacer]);
                // A pooled item is moved to the origin, loses its ItemHolder and is deactivated.
                // On reuse, GetFreeWorldItemFromPool reactivates it and calls RefreshData before
                // removing it from the free list.
                _worldItemPlacers[itemPlacer].transform.position = Vector3.zero;
                _worldItemPlacers[itemPlacer].ItemHolder = null;
                _worldItemPlacers[itemPlacer].gameObject.SetActive(false);
                
            }
        }

        private WorldItem GetFreeWorldItemFromPool(string itemName)
        {

            if (_freeItems.ContainsKey(itemName) && _freeItems[itemName].Count > 0)
            {
                var retWorldObject = _freeItems[itemName][0];
                retWorldObject.gameObject.SetActive(true);
                retWorldObject.RefreshData();
                _freeItems[itemName].RemoveAt(0);
                return retWorldObject;
            }
            Models.Items.ItemBase iBase = FactoryManager.ItemBasePool.GetItem(itemName);
            // The item's own Prefab is preferred; DefaultSpawnPrefab is used only when Prefab is
            // null or empty.
            var prefab = !string.IsNullOrEmpty(iBase.Prefab) ? iBase.Prefab : iBase.DefaultSpawnPrefab;
            WorldItem worldItem = GameResourcesManager.InstantiateFromReference(prefab).GetComponent<WorldItem>();
            worldItem.ItemType = itemName;
            worldItem.Init(_gameManager);
            worldItem.transform.parent = _worldItemsRoot.transform;
            return worldItem;
        }

        #endregion

    }
}
