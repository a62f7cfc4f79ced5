/*
 * Looks up item definitions by id in the loaded item table, returning the shared ItemBaseNull for
 * a null, empty or unknown id.
 */
using Controllers.MainManagers;
using Controllers.World.Base;
using Models.Items;
using UnityEngine;

namespace Models
{
    public class ItemBasePool
    {
        public ItemBase GetItem(string itemId)
        {
            ItemBase item = ItemBase.ItemBaseNull;
            if (!string.IsNullOrEmpty(itemId) && ModelsManager.ModelsData.AllItems.ContainsKey(itemId))
            {
                return ModelsManager.ModelsData.AllItems[itemId];
            }

            // This id is an expected miss and is not logged; any other unknown id logs a warning.
            if (itemId != "ItemBaseNull")
            {
                Debug.LogWarning("Item not found : " + itemId);
            }
            return item;
        }
    }
}
