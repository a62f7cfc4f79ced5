/*
 * Defines sulfur as a stackable resource item by filling the shared item fields in its
 * constructor; sulfur ore's furnace result produces it.
 */
using Assets.Scripts.Controllers;

namespace Assets.Scripts.Models.Items.Resource
{
    public class Sulfur : ItemBase
    {

        public Sulfur()
        {
            this.Category = ItemCategory.Resource;
            this.IsStackable = true;
            this.Name = "Sulfur";
            this.LocalizedName = "item-sulfur";
            this.LocalizedType = "item_type-resource";
            this.Description = "item_type-resource_descr";
            this.IconSprite = "Item_Sulfur";
            // The dropped sulfur uses the stone prefab as its world model.
            this.Prefab = "Prefabs/Items/Stone";
        }

    }
}
