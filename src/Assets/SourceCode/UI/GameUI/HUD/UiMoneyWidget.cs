/*
 * Money label that subscribes to money changes and fills itself at once by calling its own handler
 * with the current amount, then unsubscribes on destroy. A click listener is attached to the
 * widget's own GameObject.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers;
    using Controllers.Data;
    using UnityEngine;
    using DisplayManager = Controllers.DisplayManager;

    public class UiMoneyWidget : UiBaseWidget
    {
        [SerializeField]
        private UILabel _moneyAmountLabel;


        #region Overrides
        protected override void OnInitialize()
        {
            GameManager.DataManager.ShopManager.GameMoney.OnMoneyChanged += OnMoneyChanged;
            // Calling the handler directly makes the label correct before the first change event
            // arrives.
            OnMoneyChanged(GameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount());
            UIEventListener.Get(gameObject).onClick += OnMoneyClicked;
        }

        private void OnMoneyClicked(GameObject go)
        {
        }

        private void OnMoneyChanged(int moneyAmount)
        {
            _moneyAmountLabel.text = moneyAmount.ToString();
        }

        private void OnDestroy()
        {
            GameManager.DataManager.ShopManager.GameMoney.OnMoneyChanged -= OnMoneyChanged;
        }
        #endregion
    }
}
