/*
 * Shows the daily bonus row and lets the player claim the bonus that is in the Now state. Init
 * pairs each panel with its model and hooks the current day's claim button. GetBonus then marks
 * that bonus taken, records the day in PlayerPrefs, credits the gift and closes the panel after a
 * short delay.
 */
using System.Collections;
using System.Collections.Generic;
using Controllers;
using Controllers.GiveawaySystem;
using UnityEngine;

namespace UI.MainMenuControllers
{
    public class UiDailyBonusPanel : UiMenuPanel
    {
        public GameObject ExitButton;
        public DailyBonusController[] BonusPanels;

        private List<DailyBonusModel> _bonuses;
        private GameManager _gameManager;
        private GameObject _currentGetBonusButton;
        private int currentBonusIdx = 0;

        public override void Init(Dictionary<string, object> param = null)
        {
            base.Init(param);
            _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            UIEventListener.Get(ExitButton).onClick = ExitClicked;
            _bonuses = _gameManager.GiveawayManager.DailyBonusesModels;
            //обновляем данные на панельках для бонусов
            for (int i = 0; i < BonusPanels.Length; i++)
            {
                // Models and panels are paired by index, so the giveaway list needs at least as
                // many entries as BonusPanels. If several bonuses are Now, the last one wins. If
                // none is, no claim handler is attached and currentBonusIdx stays 0.
                BonusPanels[i].Init(_bonuses[i]);
                if (_bonuses[i].State == DailyBonusState.Now)
                {
                    _currentGetBonusButton = BonusPanels[i].GetBonusButton;
                    currentBonusIdx = i;
                }
            }
            if (_currentGetBonusButton != null)
                UIEventListener.Get(_currentGetBonusButton).onClick = GetBonus;
        }

        private void GetBonus(GameObject go)
        {
            // Unhooking the click first stops a second tap from granting the gift twice while the
            // panel waits to close.
            UIEventListener.Get(go).onClick = null;
            var bonus = _bonuses[currentBonusIdx];
            var controller = BonusPanels[currentBonusIdx];
            controller.StartGetBonusAnimation();
            bonus.State = DailyBonusState.Taked;
            if (PlayerPrefs.HasKey("TakedDailyBonus"))
            {
                var takedDaysString = PlayerPrefs.GetString("TakedDailyBonus");
                // Claimed days build up as a pipe-separated list, e.g. claiming day 3 after "1|2"
                // stores "1|2|3".
                PlayerPrefs.SetString("TakedDailyBonus", takedDaysString + "|" + bonus.Day);
            }
            else
            {
                PlayerPrefs.SetString("TakedDailyBonus", bonus.Day.ToString());
            }
            _gameManager.DataManager.ShopManager.InAppPurchasesController.AddCaps(bonus.Gift);
            _gameManager.GiveawayManager.DailyBonusAvailable = false;
            // The coroutine is started by name, so the string must match HideWithDelay; the 1.2 s
            // delay leaves time for the claim animation before Hide.
            StartCoroutine("HideWithDelay", 1.2f);
        }

        private IEnumerator HideWithDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            Hide();
        }

        private void ExitClicked(GameObject go)
        {
            Hide();
        }
    }
}
