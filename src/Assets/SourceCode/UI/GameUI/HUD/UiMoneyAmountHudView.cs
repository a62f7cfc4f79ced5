/*
 * Shows the player's money and opens the in-game shop from a button. The label is seeded from the
 * current amount and then kept current by the OnMoneyChanged event.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers;
    using UnityEngine;
    using DisplayManager = Controllers.DisplayManager;

    public class UiMoneyAmountHudView : UiBaseWidget
    {
        public GameObject OpenShopButton;
        public UILabel MoneyAmountLabel;

        #region Overrides

        protected override void OnInitialize()
        {
            GameManager.DataManager.ShopManager.GameMoney.OnMoneyChanged += OnMoneyChanged;
            MoneyAmountLabel.text = GameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount().ToString();
            UIEventListener.Get(OpenShopButton).onClick += OnOpenShopClicked;
        }

        private void OnMoneyChanged(int newAmount)
        {
            MoneyAmountLabel.text = newAmount.ToString();
        }

        private void OnOpenShopClicked(GameObject go)
        {
            GameManager.DisplayManager.ShowPanelView("IngameShopPanel", null, false);
        }

        /// <summary>
        /// GameManager is only set by Initialize, so the check skips unsubscribing from a widget
        /// that was never initialized.
        /// </summary>
        private void OnDestroy()
        {
            if (GameManager != null)
            {
                GameManager.DataManager.ShopManager.GameMoney.OnMoneyChanged -= OnMoneyChanged;
            }
        }
        #endregion
    }
}
