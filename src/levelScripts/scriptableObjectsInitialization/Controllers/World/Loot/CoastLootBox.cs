/*
 * Destructible crate that takes hits, tracks hit points from its item template and, once they run
 * out, drops rolled loot on the ground at its position and destroys itself.
 */
using Controllers.MainManagers;
using Controllers.World.Base;
using Models;
using Models.Items;
using UnityEngine;


namespace Controllers.World.Loot
{
    public class CoastLootBox : MonoBehaviour, IHitable
    {
        private ItemBase _template;
        private float _maxHp;
        private float _currentHp;

        public void Initialize(ItemBase template)
        {
            _template = template;
            // Both max and current hit points start at the template's max condition points.
            _maxHp =_currentHp =  _template.ConditionProperties.MaxConditionPoints;
        }

        public void Hit(ItemBase item, float damageCoeff, Vector3? hitPos = null)
        {
            // Damage is the item's damage points times the coefficient: 100 hp, 30 damage and
            // coefficient 2 give 60 per hit, so the second hit leaves -20 and breaks the box.
            _currentHp -= item.BaseProperties.DamagePoints*damageCoeff;
            if (_currentHp <= 0.0f)
            {
                SpawnLootAndDestroy();
            }
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Wood;
        }

        /// <summary>
        /// Changes only the maximum; current hit points are not clamped to it.
        /// </summary>
        public void SetMaxHp(float newHp)
        {
            _maxHp = newHp;
        }

        public float GetMaxHp()
        {
            return _maxHp;
        }

        public float GetCurrentHp()
        {
            return _currentHp;
        }

        public void SetCurrentHp(float hp)
        {
            _currentHp = hp;
        }

        public bool NeedShowDamage()
        {
            return true;
        }

        public TemplateBase GetTemplate()
        {
            return _template;
        }


        private void SpawnLootAndDestroy()
        {
            // Without initialized loot properties nothing drops, but the box is still destroyed.
            if (_template.LootItemsProperties.Initialized)
            {
                LevelManager levelManager = GameManager.Instance.DataManager.MainGameLogic.LevelManager;
                foreach (var lootNode in _template.LootItemsProperties.Nodes)
                {
                    var itemsResult = lootNode.Roll();
                    foreach (var itemResult in itemsResult)
                    {
                        levelManager.ItemCreationManager.WorldItemObjectCreator.DropOnGround(itemResult.Key, itemResult.Value, transform.position);
                    }
                }
            }

            Destroy(gameObject);
        }
    }
}
