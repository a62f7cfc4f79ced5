/*
 * Defines the crowbar, a weapon flagged as a mining item and crafted from metal fragments and
 * wood.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items.Resource;

namespace Assets.Scripts.Models.Items.Weapon
{
    public class Crowbar : ItemBase
    {

        public Crowbar()
        {
            this.Category = ItemCategory.Weapon;
            // MiningItem is set here, as on both hatchets and the sledgehammer, but not on the
            // hammer, machete or bow.
            this.MiningItem = true;
            this.Name = "Crowbar";
            this.LocalizedName = "item-crowbar";
            this.LocalizedType = "item_type-weapon";
            this.Description = "item_type-weapon_descr";
            this.IconSprite = "Item_Crowbar";
            this.Prefab = "Prefabs/Items/Crowbar";
            this.InHandPrefab = "Prefabs/Items/CrowbarInHand";

            this.CraftTime = 20;
            this.DamagePoints = 30;
            this.AttackTime = 1.4f;
            // It takes 10 metal fragments and 20 wood, the same recipe as the metal hatchet, but
            // its craft time is 20 instead of 25.
            this.Recipe = new Dictionary<ItemBase, int>();
            this.Recipe[new MetalFragment()] = 10;
            this.Recipe[new WoodResource()] = 20;
        }

    }
}
