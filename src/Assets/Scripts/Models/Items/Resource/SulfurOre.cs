/*
 * Defines sulfur ore, a stackable resource that is marked for furnace processing and lists sulfur
 * as its cooking result.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items;

namespace Assets.Scripts.Models.Items.Resource
{
    public class SulfurOre : ItemBase
    {

        public SulfurOre()
        {
            this.Category = ItemCategory.Resource;
            this.IsStackable = true;
            this.Name = "SulfurOre";
            this.LocalizedName = "item-sulfur_ore";
            this.LocalizedType = "item_type-resource";
            this.Description = "item_type-resource_descr";
            this.IconSprite = "Item_Sulfur_Ore";
	        this.Prefab = "Prefabs/Items/Stone";
            // The converter type selects the furnace. The cooking result maps each output item to
            // its count, so the ore yields 6 sulfur, keyed on a new Sulfur instance.
            this.ItemConverterType = ItemConverterType.Furnace;
	        this.CookingResult = new Dictionary<ItemBase, int>();
            this.CookingResult.Add(new Sulfur(), 6);
        }

    }
}
