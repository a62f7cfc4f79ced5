/*
 * Marks one destructible piece of a construction stage and tracks its strength points against the
 * value captured at Init. Hits work as on the foundation: a crowbar destroys the piece at once,
 * otherwise the item's damage is subtracted. On destruction the stage controller is told first,
 * then 80% of the recipe named by ConstructionItemId is dropped and logged through the parent
 * foundation's game manager.
 */
using System;
using System.Collections.Generic;
using Controllers.World.Base;
using Models.Items;
using UnityEngine;

namespace Models.MapConstructions
{
    public class ConstructionPartMarker : MonoBehaviour, IDestructibleThing
    {
        // имя типа объекта, для сохранения и воспроизведения, из хранилища фабрики
        public string ConstructionItemId;
        public float StrengthPoints;
        public GameObject WindowPlacer;
        public GameObject DoorPlacer;

        private float _maxHp;
        private ConstructionStageController _stagecontroller;

        /// <summary>
        /// Must be called before any hit, because destruction reaches the world and the UI through
        /// the stage controller stored here.
        /// </summary>
        public void Init(ConstructionStageController stageController)
        {
            _stagecontroller = stageController;
            _maxHp = StrengthPoints;
        }

        public void Hit(ItemHolder item)
        {
            if (item.Item.Names.Contains("crowbar"))
            {
                StrengthPoints = 0;
                SelfDestroy();
                return;
            }

            StrengthPoints -= item.Item.BaseProperties.DamagePoints;
            if (StrengthPoints <= 0)
            {
                SelfDestroy();
            }
        }

        public float GetHp()
        {
            return StrengthPoints;
        }

        public float GetMaxHp()
        {
            return _maxHp;
        }

        public void SelfDestroy()
        {
            // The stage is notified before any materials drop and before the object is destroyed.
            _stagecontroller.PartWasDestroyed(this);
            ItemBase baseItem = FactoryManager.ItemBasePool.GetItem(ConstructionItemId);
            
            foreach (KeyValuePair<string, int> pair in baseItem.CraftProperties.Recipe)
            {
                // Same rounding as the foundation: a quantity of 3 yields 2.
                ItemHolder holder = new ItemHolder(FactoryManager.ItemBasePool.GetItem(pair.Key), Mathf.Max(1, Mathf.FloorToInt(pair.Value * 0.8f)));
                _stagecontroller.ParentFoundation.GameManager.DataManager.MainGameLogic.LevelManager.ItemCreationManager.WorldItemObjectCreator.DropOnGround(holder, transform.position);

                _stagecontroller.ParentFoundation.GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.ShowLogText(holder.Item.Names[0] + " was destroyed");
            }

            Destroy(gameObject);
        }
    }
}
