/*
 * Tracks one running craft as progress from 0 to 1 that advances by elapsed seconds times the
 * speed coefficient, divided by the item's craft time times its amount. A craft starts fresh from
 * a craftable item or is rebuilt from a save model. When rebuilt, the wall-clock seconds since the
 * stored save time go through ManualUpdate, so the craft catches up on time spent outside the
 * game. Remaining time and skip price are both derived from that progress, and GetSaveModel writes
 * the progress and the current time back out.
 */
using System;
using Models;
using Models.Items;
using Models.SaveModels;
using UnityEngine;

namespace Controllers.Characters.PlayerControllers
{
    // The craft that runs now: the item, its amount and the progress from 0 to 1.
    public class CurrentCraft
    {
        /// <summary>
        /// Each started 60 seconds of remaining time costs one unit of the skip price.
        /// </summary>
        private const float SECONDS_PER_SKIP_PRICE_UNIT = 60f;

        private float _totalProgress;

        public CurrentCraft(CraftableItem craftableItem, float speedCoeff)
        {
            Item = craftableItem.Item;
            ItemAmount = craftableItem.Amount;
            SpeedCoeff = speedCoeff;
            _totalProgress = 0f;
        }

        public CurrentCraft(CurrentCraftSaveModel saveModel)
        {
            Item = FactoryManager.ItemBasePool.GetItem(saveModel.ItemName);
            ItemAmount = saveModel.ItemAmount;
            SpeedCoeff = saveModel.CraftTimeMultiplier;
            _totalProgress = saveModel.TotalProgress;

            // the craft went on while the game was closed
            DateTime saveTime;
            // A missing or unparsable save time skips the catch-up, and so does a span that is not
            // positive.
            if (!string.IsNullOrEmpty(saveModel.SaveTime) && DateTime.TryParse(saveModel.SaveTime, out saveTime))
            {
                float passedSeconds = (float)(DateTime.Now - saveTime).TotalSeconds;
                if (passedSeconds > 0f)
                {
                    ManualUpdate(passedSeconds);
                }
            }
        }

        public ItemBase Item { get; private set; }

        public int ItemAmount { get; private set; }

        public float SpeedCoeff { get; set; }

        private float GetTotalCraftTime()
        {
            return Item.CraftProperties.CraftTime * ItemAmount;
        }

        public void ManualUpdate(float deltaTime)
        {
            float totalTime = GetTotalCraftTime();
            // A zero craft time finishes the craft at once instead of dividing by zero.
            if (totalTime <= 0f)
            {
                _totalProgress = 1f;
                return;
            }

            // Example: a craft time of 30 s and an amount of 2 give 60 s in total. A 6 s step at a
            // coefficient of 1.5 adds 0.15, and the clamp keeps progress within 0 to 1.
            _totalProgress = Mathf.Clamp01(_totalProgress + deltaTime * SpeedCoeff / totalTime);
        }

        public float GetTotalProgress()
        {
            return _totalProgress;
        }

        public float GetRemainingTime()
        {
            if (SpeedCoeff <= 0f)
            {
                return 0f;
            }

            // Example: progress 0.25, 60 s in total and a coefficient of 1.5 give 0.75 × 60 / 1.5
            // = 30 s.
            return (1f - _totalProgress) * GetTotalCraftTime() / SpeedCoeff;
        }

        public int GetSkipPrice()
        {
            // Example: 30 s rounds up to 1, and 150 s gives 3. The price is never below 1, even
            // with nothing left.
            return Mathf.Max(1, Mathf.CeilToInt(GetRemainingTime() / SECONDS_PER_SKIP_PRICE_UNIT));
        }

        public void SkipTimeFull()
        {
            _totalProgress = 1f;
        }

        public CurrentCraftSaveModel GetSaveModel()
        {
            // The "o" round-trip time format is what the loading constructor parses back with
            // DateTime.TryParse.
            return new CurrentCraftSaveModel
            {
                ItemName = Item.Names[0],
                ItemAmount = ItemAmount,
                CraftTimeMultiplier = SpeedCoeff,
                TotalProgress = _totalProgress,
                SaveTime = DateTime.Now.ToString("o")
            };
        }
    }
}
