/*
 * Spawns items into the world as WorldItem objects grouped under one root GameObject. Initialize
 * must run first to fetch the LevelManager and create that root. DropOnGround splits a stackable
 * amount into full stacks plus one remainder stack, and a non-stackable amount into single items.
 * CreateWorldItem reuses a pooled object keyed by the item's name before falling back to
 * instantiating the default prefab.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.MultiplayerWorld
{
    public class WorldItemObjectCreator : MonoBehaviour
    {
        private LevelManager _levelManager;
        GameObject _worldItemsRoot;

        public void Initialize()
        {
            _levelManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager;
            _worldItemsRoot=new GameObject("WorldItemObjects");
        }

        /// <summary>
        /// A holder of a stackable item is split again by its amount, while a non-stackable holder
        /// is spawned as it is.
        /// </summary>
        public void DropOnGround(ItemHolder itemHolder, Vector3 spawnPosition)
        {
            if (itemHolder == ItemHolder.ItemHolderNull)
            {
                return;
            }

            if (itemHolder.Item.BaseProperties.IsStackable)
            {
                DropOnGround(itemHolder.Item, itemHolder.Amount, spawnPosition);
            }
            else
            {
                CreateWorldItem(itemHolder, spawnPosition, Vector3.zero);
            }
        }

        public void DropOnGround(ItemBase itemBase, int amount, Vector3 spawnPosition)
        {
            if (itemBase == ItemBase.ItemBaseNull)
            {
                return;
            }
            if (itemBase.BaseProperties.IsStackable)
            {
                // A zero or negative amount of a stackable item spawns nothing.
                if (amount > 0)
                {
                    // With MaxInSlot 20 and amount 45, the remainder of 5 spawns one stack of 5,
                    // then (45 - 5) / 20 = 2 full stacks of 20 follow. With amount 40 the
                    // remainder is 0 and exactly 2 full stacks spawn.
                    int restItemAmount = amount%itemBase.BaseProperties.MaxInSlot;
                    int itemnCount = 0;
                    if (restItemAmount == 0)
                    {
                        itemnCount = amount/itemBase.BaseProperties.MaxInSlot;
                    }
                    else
                    {
                        itemnCount = (amount - restItemAmount)/itemBase.BaseProperties.MaxInSlot;
                        CreateWorldItem(FactoryManager.ItemHolderFactory.CreateItemHolder(itemBase, restItemAmount, 1), spawnPosition, Vector3.zero);
                    }

                    for (int i = 0; i < itemnCount; i++)
                    {
                        CreateWorldItem(FactoryManager.ItemHolderFactory.CreateItemHolder(itemBase, itemBase.BaseProperties.MaxInSlot, 1), spawnPosition, Vector3.zero);
                    }
                }
            }
            else
            {
                // Each non-stackable item becomes its own world item; an amount of 0 or less
                // spawns none.
                for (int i = 0; i < amount; i++)
                {
                    CreateWorldItem(FactoryManager.ItemHolderFactory.CreateItemHolder(itemBase, 1, 1), spawnPosition, Vector3.zero);
                }
            }
        }

        public WorldItem CreateWorldItem(ItemHolder itemHolder, Vector3 position, Vector3 rotation)
        {
            // The pool is keyed by the item's first name, and a popped object that is not a
            // WorldItem counts as a miss.
            var poolObject = _levelManager.ObjectPoolController.Pop(itemHolder.Item.Names[0]);
            var worldItem = poolObject as WorldItem;
            if (worldItem == null)
            {
                worldItem = AssetResourcesManager
                    .InstantiateFromReference(
                        itemHolder.Item.BaseProperties.DefaultSpawnPrefab, null)
                    .GetComponent<WorldItem>();
            }

            // When neither the pool nor the prefab yields a WorldItem, nothing is initialized and
            // null is returned.
            if (worldItem != null)
            {
                worldItem.Init(itemHolder);
                worldItem.GetCachedTransform().position = position;
                worldItem.GetCachedTransform().parent = _worldItemsRoot.transform;
            }

            return worldItem;
        }
    }
}
