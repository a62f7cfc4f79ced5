/*
 * Defines the bow, a weapon item with both a world prefab and an in-hand prefab, crafted from
 * cloth and wood.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items.Resource;

namespace Assets.Scripts.Models.Items.Weapon
{
    public class Bow : ItemBase
    {

        public Bow()
        {
            Category = ItemCategory.Weapon;
            Name = "Bow";
            LocalizedName = "bow";
            LocalizedType = "item_type-weapon";
            Description = "item_type-weapon_descr";
            IconSprite = "bow_icon";
	        Prefab = "Prefabs/Items/Bow";
            InHandPrefab = "Prefabs/Items/BowInHand";

            CraftTime = 20;
            DamagePoints = 60;
            AttackTime = 1.4f;
            // The recipe takes 10 cloth and 40 wood. The bow is not marked stackable, unlike the
            // arrow it shares its 60 damage with.
            this.Recipe = new Dictionary<ItemBase, int>();
            this.Recipe[new Cloth()] = 10;
            this.Recipe[new WoodResource()] = 40;
        }

    }
}
