/*
 * Turns dropped items into world objects parented under one root, which Initialize creates. Drops
 * are split into item holders: stackable items become one partial stack plus full stacks, and
 * other items get one holder per unit. Each holder becomes a world item popped from the level's
 * object pool by the item's first name, or instantiated from its default spawn prefab when the
 * pool returns nothing. ManualDestroy removes the root together with every item parented to it.
 */
using Controllers;
using Controllers.MainManagers;
using Controllers.World.Base;
using Models.Items;
using UnityEngine;

namespace Models.MultiplayerWorld
{
    public class WorldItemObjectCreator : MonoBehaviour
    {
        private LevelManager _levelManager;
        private GameObject _worldItemsRoot;

        public void Initialize()
        {
            _levelManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager;
            _worldItemsRoot = new GameObject("WorldItemObjects");
        }

        public void ManualDestroy()
        {
            if (_worldItemsRoot != null) Destroy(_worldItemsRoot);
        }

        public void DropOnGround(ItemHolder itemHolder, Vector3 spawnPosition)
        {
            // The null holder drops nothing.
            if (itemHolder == ItemHolder.ItemHolderNull) return;
            // Stackable holders go back through the amount overload, so no spawned stack holds
            // more than MaxInSlot. Non-stackable holders are placed as they are.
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
            if (itemBase == ItemBase.ItemBaseNull) return;
            if (itemBase.BaseProperties.IsStackable)
            {
                // A zero or negative amount of a stackable item spawns nothing.
                if (amount > 0)
                {
                    // For example, amount 25 with MaxInSlot 10 leaves remainder 5. That produces
                    // one holder of 5, then (25 - 5) / 10 = 2 full holders of 10.
                    int items = amount%itemBase.BaseProperties.MaxInSlot;

                    int stacks = 0;
                    // When the amount divides evenly, only full stacks are created. For example,
                    // 20 with MaxInSlot 10 gives two holders of 10 and no partial one.
                    if (items == 0)
                        stacks = amount/itemBase.BaseProperties.MaxInSlot;
                    else
                    {
                        stacks = (amount - items)/itemBase.BaseProperties.MaxInSlot;
                        CreateWorldItem(
                            FactoryManager.ItemHolderFactory.CreateItemHolder(itemBase, items), spawnPosition, Vector3.zero);
                    }

                    for (int i = 0; i < stacks; i++)
                    {
                        CreateWorldItem(
                            FactoryManager.ItemHolderFactory.CreateItemHolder(itemBase, itemBase.BaseProperties.MaxInSlot),
                            spawnPosition, Vector3.zero);
                    }
                }
            }
            else
            {
                // Non-stackable items become one world item per unit.
                for (int i = 0; i < amount; i++)
                {
                    CreateWorldItem(FactoryManager.ItemHolderFactory.CreateItemHolder(itemBase, 1), spawnPosition, Vector3.zero);
                }
            }
        }

        public WorldItem CreateWorldItem(ItemHolder itemHolder, Vector3 position, Vector3 rotation)
        {
            var newItem = _levelManager.ObjectPoolController.Pop(itemHolder.Item.Names[0]) as WorldItem;

            // An empty pool falls back to instantiating the item's default spawn prefab.
            if (newItem == null)
            {
                newItem =
                    AssetResourcesManager.InstantiateFromReference(itemHolder.Item.BaseProperties.DefaultSpawnPrefab, null).GetComponent<WorldItem>();
            }

            if (newItem != null)
            {
                newItem.Init(itemHolder);
                newItem.GetCachedTransform().position = position;
                // Parenting under the shared root lets ManualDestroy remove every dropped item at
                // once.
                newItem.GetCachedTransform().parent = _worldItemsRoot.transform;
            }

            return newItem;
        }
    }
}
