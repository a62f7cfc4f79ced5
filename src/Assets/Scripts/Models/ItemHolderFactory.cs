/*
 * Builds the item holders that inventory slots hold, either from an item id or from a saved
 * holder, looking definitions up through the item pool. Items whose weapon has initialized fire
 * weapon properties get a FireWeaponItemHolder, all others a plain ItemHolder. An unknown id
 * yields ItemHolder.ItemHolderNull.
 */
using Controllers.MainManagers;
using Controllers.World.Base;
using Models.Items;
using Models.SaveModels;
using UnityEngine;

namespace Models
{
    public class ItemHolderFactory
    {
        /// <summary>
        /// The amount is capped at the item's per-slot maximum, so asking for 15 of an item with
        /// MaxInSlot 10 gives a holder of 10, and the other 5 are not created anywhere.
        /// </summary>
        public ItemHolder GetItem(string itemId, int amount = 1, float condition = 1.0f)
        {
            ItemHolder itemHolder;
            ItemBase item = FactoryManager.ItemBasePool.GetItem(itemId);

            if (item != ItemBase.ItemBaseNull)
            {
                itemHolder = CreateItemHolder(item, Mathf.Min(item.BaseProperties.MaxInSlot, amount), condition);
            }
            else
            {
                return ItemHolder.ItemHolderNull;
            }

            return itemHolder;
        }

        /// <summary>
        /// Only the item name is read here; the holder constructors take the rest of their state
        /// from the save model.
        /// </summary>
        public ItemHolder GetItem(ItemHolderSaveModel savedItemHolder)
        {
            ItemBase item = FactoryManager.ItemBasePool.GetItem(savedItemHolder.ItemName);

            ItemHolder itemHolder;

            if (item != ItemBase.ItemBaseNull)
            {
                if (item.Weapon.FireWeaponsProperties.Initialized)
                {
                    itemHolder = new FireWeaponItemHolder(savedItemHolder);
                }
                else
                {
                    itemHolder = new ItemHolder(savedItemHolder);
                }
            }
            else
            {
                return ItemHolder.ItemHolderNull;
            }

            return itemHolder;
        }

        /// <summary>
        /// Unlike GetItem, this does not cap itemAmount at the per-slot maximum.
        /// </summary>
        public ItemHolder CreateItemHolder(ItemBase item, int itemAmount, float condition = 1f)
        {
            if (item == ItemBase.ItemBaseNull)
            {
                return ItemHolder.ItemHolderNull;
            }

            ItemHolder itemHolder;
            if (item.Weapon.FireWeaponsProperties.Initialized)
            {
                itemHolder = new FireWeaponItemHolder(item, itemAmount, 0, condition);
            }
            else
            {
                itemHolder = new ItemHolder(item, itemAmount, condition);
            }

            return itemHolder;
        }
    }
}
