/*
 * Defines the arrow, a stackable weapon item. Unlike the other weapons here, it derives from
 * EquipmentItem rather than directly from ItemBase.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items.Resource;

namespace Assets.Scripts.Models.Items.Weapon
{
    public class Arrow : EquipmentItem
    {

        public Arrow()
        {
            this.Category = ItemCategory.Weapon;
            this.Name = "Arrow";
            this.LocalizedName = "arrow";
            this.LocalizedType = "item_type-weapon";
            this.Description = "item_type-weapon_descr";
            this.IconSprite = "bow_arrow_icon";
            // Only an in-hand prefab is assigned, and no world Prefab is set here.
            this.InHandPrefab = "Prefabs/Items/BowArrow";

            this.CraftTime = 5;
            DamagePoints = 60;
            AttackTime = 1.4f;
            
            this.IsStackable = true;
            // Each craft takes 1 stone and 2 wood, with a craft time of 5.
            this.Recipe = new Dictionary<ItemBase, int>();
            this.Recipe[new StoneResource()] = 1;
            this.Recipe[new WoodResource()] = 2;
        }

    }
}
