/*
 * Defines pants, a stackable clothing item in the Pants clothing category. It carries a
 * damage-resistance effect and is crafted from cloth.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items.ItemEffects;
using Assets.Scripts.Models.Items.Resource;

namespace Assets.Scripts.Models.Items.Сlothing
{
    public class Pants : ItemBase
    {

        public Pants()
        {
            Category = ItemCategory.Сlothing;
            ClothingCategory = ClothingCategory.Pants;
            IsStackable = true;
            Name = "Pants";
            LocalizedName = "item-pants";
            LocalizedType = "item_type-clothes";
            Description = "item_type-clothes_descr";
            IconSprite = "Pants_Black";
            Prefab = "Prefabs/Items/PantsBlack";

            CraftTime = 15;
            // Pants give 15 points of damage resistance, tied with the vest for the highest among
            // the clothing items.
            ItemEffect = new ItemEffectDamageResistance();
            ItemEffect.EffectType = "Damage Res.";
            ItemEffect.EffectPoints = 15;

            // The recipe takes 8 cloth, two fewer than the vest for the same resistance, with a
            // craft time of 15.
            this.Recipe = new Dictionary<ItemBase, int>();
            this.Recipe[new Cloth()] = 8;
        }

    }
}
