using System;
using System.Collections.Generic;
using Controllers.MainManagers;
using Controllers.MainManagers.GameReferences;
using UnityEngine;

namespace Controllers.GiveawaySystem
{
    /// <summary>
    /// Daily bonus: each day since the first launch of the game has its gift, which can be taken on that day only, once
    /// </summary>
    public class GiveawayManager
    {
        private const string TakedDailyBonusKey = "TakedDailyBonus";

        private GameManager _gameManager;

        public GiveawayManager(GameManager gameManager)
        {
            _gameManager = gameManager;
            DailyBonusesModels = new List<DailyBonusModel>();
            var bonusesJson = new JSONObject(_gameManager.DataManager.ResourcesManager.ReferencesManager.GetReference(ReferencesNames.DailyBonus));
            foreach (var bonusJson in bonusesJson.list)
            {
                DailyBonusesModels.Add(new DailyBonusModel(bonusJson));
            }
        }

        public List<DailyBonusModel> DailyBonusesModels { get; private set; }

        public bool DailyBonusAvailable { get; set; }

        /// <summary>
        /// Sets the state of each day's bonus: today is the day counted from the first launch by the server time
        /// (the first day while the server time is unknown); the days already taken are kept in PlayerPrefs
        /// </summary>
        public void CheckDailyBonus()
        {
            var timeFromFirstLaunch = ServerTimeManager.GetTimeSpanFromFirstLaunch() ?? TimeSpan.Zero;
            var today = timeFromFirstLaunch.Days + 1;
            var takedDays = GetTakedDays();

            DailyBonusAvailable = false;
            foreach (var bonus in DailyBonusesModels)
            {
                if (takedDays.Contains(bonus.Day))
                {
                    bonus.State = DailyBonusState.Taked;
                }
                else if (bonus.Day == today)
                {
                    bonus.State = DailyBonusState.Now;
                    DailyBonusAvailable = true;
                }
                else if (bonus.Day < today)
                {
                    bonus.State = DailyBonusState.Missed;
                }
                else
                {
                    bonus.State = DailyBonusState.Future;
                }
            }
        }

        private List<int> GetTakedDays()
        {
            var takedDays = new List<int>();
            if (!PlayerPrefs.HasKey(TakedDailyBonusKey))
            {
                return takedDays;
            }

            foreach (var day in PlayerPrefs.GetString(TakedDailyBonusKey).Split('|'))
            {
                int takedDay;
                if (int.TryParse(day, out takedDay))
                {
                    takedDays.Add(takedDay);
                }
            }
            return takedDays;
        }
    }
}
