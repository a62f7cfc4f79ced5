/*
 * Defines the stone hatchet (class StoneHatchetItem), a mining weapon that is the only tool here
 * whose recipe needs no metal.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items.Resource;

namespace Assets.Scripts.Models.Items.Weapon
{
    public class StoneHatchetItem : ItemBase
    {
        
        public StoneHatchetItem()
        {
            Category = ItemCategory.Weapon;
            MiningItem = true;
            Name = "Stone Hatchet";
            LocalizedName = "item-stone_hatchet";
            LocalizedType = "item_type-weapon";
            Description = "item_type-weapon_descr";
            IconSprite = "Item_Stone_Hachet";
            CraftTime = 20;
            Prefab = "Prefabs/Items/StoneHatchet";
            InHandPrefab = "Prefabs/Items/StoneHatchetInHand";
            // Its 20 damage matches the hammer and is the lowest among the mining items.
            DamagePoints = 20;
            AttackTime = 1.4f;

            // It takes 5 stone and 12 wood.
            this.Recipe = new Dictionary<ItemBase, int>();
            this.Recipe[new StoneResource()] = 5;
            this.Recipe[new WoodResource()] = 12;
        }

    }
}
