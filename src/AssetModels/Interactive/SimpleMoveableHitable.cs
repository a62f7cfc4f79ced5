/*
 * Gives a movable object hit points. They start at the item's maximum condition points, each Hit
 * subtracts damage, and reaching zero removes the object from the world pool by its GlobalId.
 */
using Controllers.InventoryData;
using Controllers.World.Base;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.MultiplayerWorld;
using UnityEngine;

namespace Models.Interactive
{
    public class SimpleMoveableHitable : SimpleMoveable, IHitable
    {
        public MaterialType MaterialType = MaterialType.Wood;

        protected override void OnInitialize(TemplateBase template)
        {
            base.OnInitialize(template);
            
            // Current and maximum HP both start at the template's MaxConditionPoints.
            _currentHp = _maxHp = BaseItem.ConditionProperties.MaxConditionPoints;
        }

        public void Hit(ItemBase item, float damageCoeff, Vector3? hitPos = null)
        {
            // Damage is the hitting item's DamagePoints times the coefficient. An object with 100
            // HP taking 25 × 0.5 per hit is removed on the eighth hit, when HP reaches exactly 0.
            _currentHp -= item.BaseProperties.DamagePoints * damageCoeff;
            if (_currentHp <= 0f)
            {
                SelfDestroy();
            }
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType;
        }

        public float GetCurrentHp()
        {
            return _currentHp;
        }

        /// <summary>
        /// Only Hit checks for destruction, so setting HP to zero or below here removes nothing.
        /// </summary>
        public void SetCurrentHp(float hp)
        {
            _currentHp = hp;
        }

        public void SetMaxHp(float newHp)
        {
            _maxHp = newHp;
        }

        public float GetMaxHp()
        {
            return _maxHp;
        }

        public bool NeedShowDamage()
        {
            return true;
        }

        public TemplateBase GetTemplate()
        {
            return BaseItem;
        }

        private void SelfDestroy()
        {
            WorldObjectsPool.RemoveGroundPlacedItem(GlobalId);
        }
    }
}
