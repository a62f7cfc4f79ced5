/*
 * Forwards hit and health calls from a collider object to the BasicLifeForm in Animal, so damage
 * on this collider goes to that creature. The hit position is not passed on, damage is always
 * reported as shown, and no template is exposed.
 */
using Controllers.Characters.LifeForm;
using Controllers.World.Base;
using Models;
using Models.Items;
using UnityEngine;

namespace Controllers.World
{
    public class AnimalColliderLink : MonoBehaviour, IHitable
    {
        /// <summary>
        /// Must be assigned, because every method calls through it.
        /// </summary>
        public BasicLifeForm Animal; 
        public void Hit(ItemBase item, float damageCoeff, Vector3? hitPos = null)
        {
            Animal.Hit(item, damageCoeff);
        }

        public MaterialType GetMaterialType()
        {
            return Animal.GetMaterialType();
        }

        public void SetMaxHp(float newHp)
        {
            Animal.SetMaxHp(newHp);
        }

        public float GetMaxHp()
        {
            return Animal.GetMaxHp();
        }
        
        public float GetCurrentHp()
        {
            return Animal.GetCurrentHp();
        }
        
        public void SetCurrentHp(float hp)
        {
            Animal.SetCurrentHp(hp);
        }

        public bool NeedShowDamage()
        {
            return true;
        }

        public TemplateBase GetTemplate()
        {
            return null;
        }
    }
}
