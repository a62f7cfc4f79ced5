/*
 * Defines the wood plank, a stackable resource item crafted from wood.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.Models.Items.Resource
{
    public class WoodPlankItem : ItemBase
    {

        public WoodPlankItem()
        {
            this.Category = ItemCategory.Resource;
            this.IsStackable = true;

            this.Name = "Wood Plank";
            this.LocalizedName = "item-wood_plank";
            this.LocalizedType = "item_type-resource";
            this.Description = "item_type-resource_descr";
            this.IconSprite = "Item_Woodplank";
            this.Prefab = "Prefabs/Items/WoodPlank";

            CraftTime = 3;
            // The recipe maps each ingredient item to the quantity needed, so one plank takes 6
            // wood with a craft time of 3.
            this.Recipe = new Dictionary<ItemBase, int>();
            this.Recipe[new WoodResource()] = 6;
        }

    }
}
