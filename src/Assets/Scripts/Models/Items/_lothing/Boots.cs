/*
 * Defines boots, a stackable clothing item in the Boots clothing category. It carries a
 * damage-resistance effect and is crafted from cloth.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items.ItemEffects;
using Assets.Scripts.Models.Items.Resource;

namespace Assets.Scripts.Models.Items.Сlothing
{
    public class Boots : ItemBase
    {

        public Boots()
        {
            Category = ItemCategory.Сlothing;
            ClothingCategory = ClothingCategory.Boots;
            IsStackable = true;
            Name = "Boots";
            LocalizedName = "item-sneakers";
            LocalizedType = "item_type-clothes";
            Description = "item_type-clothes_descr";
            IconSprite = "Sneakers_Black";
            Prefab = "Prefabs/Items/SneakersBlack";

            CraftTime = 5;
	        // Each clothing item creates its own ItemEffectDamageResistance instance. Boots give 5
	        // points, which sits between the cap's 3 and the 15 given by pants and the vest.
	        ItemEffect = new ItemEffectDamageResistance();
            ItemEffect.EffectType = "Damage Res.";
            ItemEffect.EffectPoints = 5;

            // The recipe takes 3 cloth, the cheapest clothing item here, with a craft time of 5.
            this.Recipe = new Dictionary<ItemBase, int>();
            this.Recipe[new Cloth()] = 3;
        }

    }
}
