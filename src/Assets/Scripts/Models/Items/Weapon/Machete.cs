/*
 * Defines the machete, a non-mining weapon with 40 damage, crafted mostly from metal fragments.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items.Resource;
using System.Collections.Generic;

namespace Assets.Scripts.Models.Items.Weapon
{
    public class Machete : ItemBase
    {

        public Machete()
        {
            Category = ItemCategory.Weapon;
            Name = "Machete";
            LocalizedName = "machete";
            LocalizedType = "item_type-weapon";
            Description = "item_type-weapon_descr";
            IconSprite = "machete";

            CraftTime = 30;
            Prefab = "Prefabs/Items/Machete";
            InHandPrefab = "Prefabs/Items/MacheteInHand";
            DamagePoints = 40;
            AttackTime = 1.4f;
            // It takes 25 metal fragments and 5 wood, which is the most metal of any recipe here.
            // It also has the longest craft time apart from the sledgehammer, at 30.
            this.Recipe = new Dictionary<ItemBase, int>();
            this.Recipe[new MetalFragment()] = 25;
            this.Recipe[new WoodResource()] = 5;
        }

    }
}
