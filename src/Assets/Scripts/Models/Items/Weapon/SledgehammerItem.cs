/*
 * Defines the sledgehammer, a mining weapon that has the highest damage of the melee tools here
 * (50) and the longest craft time of any item here (40).
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items.Resource;

namespace Assets.Scripts.Models.Items.Weapon
{
    public class SledgehammerItem : ItemBase
    {
        
        public SledgehammerItem()
        {
            Category = ItemCategory.Weapon;
            MiningItem = true;
            Name = "Sledgehammer";
            LocalizedName = "item-sledgehammer";
            LocalizedType = "item_type-weapon";
            Description = "item_type-weapon_descr";
            IconSprite = "Item_Sledgehammer";
            Prefab = "Prefabs/Items/Sledgehammer";
	        InHandPrefab = "Prefabs/Items/SledgehammerInHand";

            CraftTime = 40;
            DamagePoints = 50;
            AttackTime = 1.4f;
            // The recipe takes 22 metal fragments and 25 wood, second only to the machete in
            // metal.
            this.Recipe = new Dictionary<ItemBase, int>();
            this.Recipe[new MetalFragment()] = 22;
            this.Recipe[new WoodResource()] = 25;
        }

    }
}
