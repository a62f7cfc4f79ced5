/*
 * Defines the vest, a stackable clothing item in the Vest clothing category. It carries a
 * damage-resistance effect and is crafted from cloth.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items.ItemEffects;
using Assets.Scripts.Models.Items.Resource;

namespace Assets.Scripts.Models.Items.Сlothing  
{
    public class Vest : ItemBase    
    {
        public Vest()
        {
            Category = ItemCategory.Сlothing;
            ClothingCategory = ClothingCategory.Vest;
            IsStackable = true;
            Name = "Vest";
            // Although the class is Vest, its localization key, icon and prefab all refer to a
            // blue t-shirt.
            LocalizedName = "item-t_shirt";
            LocalizedType = "item_type-clothes";
            Description = "item_type-clothes_descr";
            IconSprite = "TShirt_Blue";
            Prefab = "Prefabs/Items/TShirtBlue";
            
            CraftTime = 20;
            // The vest gives 15 points of damage resistance, the same as pants.
            ItemEffect = new ItemEffectDamageResistance();
            ItemEffect.EffectType = "Damage Res.";
            ItemEffect.EffectPoints = 15;

            // At 10 cloth and a craft time of 20, it is the most expensive clothing item here.
            this.Recipe = new Dictionary<ItemBase, int>();
            this.Recipe[new Cloth()] = 10;
        }

    }
}
