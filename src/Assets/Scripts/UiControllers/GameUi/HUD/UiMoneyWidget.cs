/*
 * Keeps a HUD label in sync with the player's money through the money-changed event, and
 * unsubscribes when the object is destroyed.
 */
using System;
using Controllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiMoneyWidget : UiBaseWidget
    {
        [SerializeField] private UILabel _moneyAmountLabel;

        protected override void OnInitialize()
        {
            GameManager.DataManager.ShopManager.GameMoney.OnMoneyChanged += OnMoneyChanged;
            // Calling the handler directly with the current amount fills the label before any
            // change event arrives.
            OnMoneyChanged(GameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount());
            UIEventListener.Get(gameObject).onClick += OnMoneyClicked;
        }

        void OnMoneyClicked(GameObject go)
        {
        }

        private void OnMoneyChanged(Int32 moneyAmount)
        {
            _moneyAmountLabel.text = moneyAmount.ToString();
        }

        void OnDestroy()
        {
            GameManager.DataManager.ShopManager.GameMoney.OnMoneyChanged -= OnMoneyChanged;
        }
    }
}
