/*
 * Defines the hammer item (class HammerItem), a weapon with world and in-hand prefabs crafted from
 * metal fragments and wood. Unlike the hatchets, it is not flagged as a mining item.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items.Resource;

namespace Assets.Scripts.Models.Items.Weapon
{
    public class HammerItem : ItemBase
    {

        public HammerItem()
        {
            Category = ItemCategory.Weapon;
            Name = "Hammer";
            LocalizedName = "item-hammer";
            LocalizedType = "item_type-weapon";
            Description = "item_type-weapon_descr";
            IconSprite = "Item_Hammer";
            Prefab = "Prefabs/Items/Hammer";
            InHandPrefab = "Prefabs/Items/HammerInHand";

            CraftTime = 25;
            DamagePoints = 20;
            AttackTime = 1.4f;
            // It takes 5 metal fragments and 10 wood. Its 20 damage is the lowest of the items
            // that need metal.
            Recipe = new Dictionary<ItemBase, int>();
            Recipe[new MetalFragment()] = 5;
            Recipe[new WoodResource()] = 10;
        }

    }
}
