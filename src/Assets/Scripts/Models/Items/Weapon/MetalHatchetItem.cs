/*
 * Defines the metal hatchet, a mining weapon crafted from metal fragments and wood, and the metal
 * counterpart of the stone hatchet.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items.Resource;

namespace Assets.Scripts.Models.Items.Weapon
{
    public class MetalHatchetItem : ItemBase
    {

        public MetalHatchetItem()
        {
            Category = ItemCategory.Weapon;
            // It is flagged as a mining item like the stone hatchet, but deals 30 damage against
            // the stone hatchet's 20.
            MiningItem = true;
            Name = "Metal Hatchet";
            LocalizedName = "item-metal_hatchet";
            LocalizedType = "item_type-weapon";
            Description = "item_type-weapon_descr";
            IconSprite = "Item_Metal_Hatchet";
            Prefab = "Prefabs/Items/MetalHatchet";
            InHandPrefab = "Prefabs/Items/MetalHatchetInHand";
            
            CraftTime = 25;
            DamagePoints = 30;
            AttackTime = 1.4f;
            // It uses the crowbar's recipe of 10 metal fragments and 20 wood, but with a craft
            // time of 25 against the crowbar's 20.
            this.Recipe = new Dictionary<ItemBase, int>();
            this.Recipe[new MetalFragment()] = 10;
            this.Recipe[new WoodResource()] = 20;
        }

    }
}
