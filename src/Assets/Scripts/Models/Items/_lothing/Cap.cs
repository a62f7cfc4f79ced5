/*
 * Defines the cap, a stackable clothing item in the Hat clothing category. It carries a
 * damage-resistance effect and is crafted from cloth.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items.ItemEffects;
using Assets.Scripts.Models.Items.Resource;

namespace Assets.Scripts.Models.Items.Сlothing
{
    public class Cap : ItemBase
    {

        public Cap()
        {
            Category = ItemCategory.Сlothing;
            ClothingCategory = ClothingCategory.Hat;
            IsStackable = true;
            Name = "Cap";
            LocalizedName = "item-cap";
            LocalizedType = "item_type-clothes";
            Description = "item_type-clothes_descr";
            IconSprite = "Cap_Black";
            Prefab = "Prefabs/Items/CapBlack";

            CraftTime = 12;
	        // At 3 points, the cap gives the least damage resistance of the clothing items. It
	        // still costs more cloth and craft time than the boots.
	        ItemEffect = new ItemEffectDamageResistance();
            ItemEffect.EffectType = "Damage Res.";
            ItemEffect.EffectPoints = 3;

            // The recipe takes 5 cloth, with a craft time of 12.
            this.Recipe = new Dictionary<ItemBase, int>();
            this.Recipe[new Cloth()] = 5;
        }

    }
}
