/*
 * Holds one item type with a stack amount, a condition clamped to 0–1 and the time it was last
 * shown, and converts to and from a save model. UpdateConditionByTimeDiff wears condition down by
 * real time since LastShowingTime, and GetFreeItemCapacity reports how many more of an item fit.
 */
using System;
using Controllers.MainManagers;
using Models;
using Models.Items;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.World.Base
{
    public class ItemHolder
    {
        public static ItemHolderNull ItemHolderNull = new ItemHolderNull();
        
        private string _amount;
        private float _condition;

        public ItemHolder() {}
        
        public ItemHolder(ItemBase item, int amount, float condition = 1f)
        {
            Amount = amount;
            Item = item;
            Condition = condition;
            LastShowingTime = DateTime.Now;
        }

        public ItemHolder(ItemHolderSaveModel saveModel)
        {
            Amount = saveModel.Amount;
            Item = FactoryManager.ItemBasePool.GetItem(saveModel.ItemName);
            Condition = saveModel.Condition;
            
            var tmpLastShowingTime = saveModel.LastShowingTime;
            // A missing saved time falls back to now, so no wear is charged for time before
            // loading.
            LastShowingTime = !string.IsNullOrEmpty(tmpLastShowingTime) ? Convert.ToDateTime(tmpLastShowingTime) : DateTime.Now;
        }

        public int Amount
        {
            // The backing text holds the value plus GameUtilitiesManager.RandomInt, and the getter
            // subtracts RandomInt again; empty storage is seeded with RandomInt and reads as 0.
            get
            {
                if (string.IsNullOrEmpty(_amount))
                {
                    _amount = (GameUtilitiesManager.RandomInt).ToString();
                    return 0;
                }
                
                return int.Parse(_amount) - GameUtilitiesManager.RandomInt;
            }
            set
            {
                _amount = (value + GameUtilitiesManager.RandomInt).ToString();
            }
        }
        public float Condition
        {
            get => _condition;
            set => _condition = Mathf.Clamp01(value);
        }
        public ItemBase Item { get; protected set; }
        public DateTime LastShowingTime { get; protected set; }

        public virtual ItemHolderSaveModel GetModel()
        {
            // Non-breakable items save full condition, and the round-trip "o" time format parses
            // back through Convert.ToDateTime.
            ItemHolderSaveModel model = new ItemHolderSaveModel
            {
                ItemName = Item.Names[0],
                Amount = Amount,
                Condition = Item.ConditionProperties.IsBreakable ? Condition : 1f,
                LastShowingTime = LastShowingTime.ToString("o")
            };
            return model;
        }

        public int GetFreeItemCapacity(ItemBase itemToCheck)
        {
            if (Item != ItemBase.ItemBaseNull)
            {
                if (Item.Equals(itemToCheck))
                {
                    // MaxInSlot 10 with Amount 7 gives 3; Max keeps an overfull stack at 0 rather
                    // than negative.
                    return Mathf.Max(0, Item.BaseProperties.MaxInSlot - Amount);    
                }

                return 0;
            }
            // An empty holder offers a whole slot to any item.
            return itemToCheck.BaseProperties.MaxInSlot;
        }

        public bool UpdateConditionByTimeDiff()
        {
            if (Item != null && Item.ConditionProperties.WearoutPerHour > 0)
            {
                var currentTime = DateTime.Now;
                var diff = currentTime.Subtract(LastShowingTime);
                // Elapsed time truncates to whole seconds and the clock resets, so each call
                // charges only new time: 250.7 s at WearoutPerSecond 0.001 removes 0.25.
                var totalSeconds = (long) diff.TotalSeconds;
                LastShowingTime = currentTime;
                var wearoutDiffPerSeconds = Item.ConditionProperties.WearoutPerSecond * totalSeconds;
                Condition -= wearoutDiffPerSeconds;
                // Condition is clamped, so true means it reached zero.
                return Condition <= 0;
            }
            else
            {
                return false;
            }
        }
    }
}
