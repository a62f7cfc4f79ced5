/*
 * Defines wood, the stackable base resource used in most recipes in this set of items.
 */
using Assets.Scripts.Controllers;

namespace Assets.Scripts.Models.Items.Resource
{
    public class WoodResource : ItemBase
    {

        public WoodResource()
        {
            Category = ItemCategory.Resource;
            Name = "Wood";
            LocalizedName = "item-wood";
            LocalizedType = "item_type-resource";
            Description = "item_type-resource_descr";
            IconSprite = "Wood_Icon";
            Prefab = "Prefabs/Items/Wood";
            IsStackable = true;

            // Wood is the only item here that sets burning values: 10 energy and a burn time of
            // 15.
            EnergyOfBurning = 10.0f;
            TimeOfBurning = 15.0f;
        }

    }
}
