using System;
using System.Collections.Generic;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.MapConstructions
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

        public void Init(ConstructionStageController stageController)
        {
            _stagecontroller = stageController;
            _maxHp = StrengthPoints;
        }

        public void Hit(ItemHolder item)
        {
            if (item.Item.Name == "Crowbar")
            {
                StrengthPoints = 0;
                SelfDestroy();
                return;
            }

            StrengthPoints -= item.Item.DamagePoints;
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
            _stagecontroller.PartWasDestroyed(this);
            ItemBase baseItem = FactoryManager.ItemBaseFactory.GetItem(ConstructionItemId);
            
            foreach (KeyValuePair<ItemBase, int> pair in baseItem.Recipe)
            {
                ItemHolder holder = new ItemHolder(pair.Key, Mathf.FloorToInt(pair.Value * 0.8f));
                GameObject go = null;

                if (!String.IsNullOrEmpty(holder.Item.Prefab))
                {
                    go = _stagecontroller.ParentFoundation.GameManager.ResourcesManager.Instantiate(holder.Item.Prefab);
                }
                if (go == null)
                {
                    go = _stagecontroller.ParentFoundation.GameManager.ResourcesManager.Instantiate(holder.Item.DefaultPrefab);
                    go.GetComponent<WorldItem>().ItemType = holder.Item.Name;
                }
                go.GetComponent<WorldItem>().Amount = holder.Amount;
                go.GetComponent<WorldItem>().LocalizationName = holder.Item.LocalizedName;
                go.transform.position = transform.position;

                _stagecontroller.ParentFoundation.GameManager.Player.MainHud.InfoLog.ShowText(holder.Item.Name + " was destroyed");
            }

            Destroy(gameObject);
        }
    }
}
