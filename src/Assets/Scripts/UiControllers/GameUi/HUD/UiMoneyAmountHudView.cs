/*
 * Shows the player's money on the HUD and opens the in-game shop panel when its button is clicked.
 * The label is seeded from the current amount at initialization, then kept current by the
 * money-changed event.
 */
using System;
using Controllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiMoneyAmountHudView : UiBaseWidget
    {
		public GameObject OpenShopButton;
		public UILabel MoneyAmountLabel;

        protected override void OnInitialize()
        {
            GameManager.DataManager.ShopManager.GameMoney.OnMoneyChanged+=OnMoneyChanged;
			MoneyAmountLabel.text = GameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount().ToString();
            UIEventListener.Get(OpenShopButton).onClick+=OnOpenShopClicked;
        }

        private void OnMoneyChanged(Int32 newAmount)
        {
			MoneyAmountLabel.text = newAmount.ToString();
        }

        private void OnOpenShopClicked(GameObject go)
        {
            GameManager.DisplayManager.ShowPanelView("IngameShopPanel", null, false);
		}

		private void OnDestroy()
		{
			// The null check guards the unsubscribe for the case where no game manager is
			// reachable at destroy time.
			if(GameManager!=null)
                GameManager.DataManager.ShopManager.GameMoney.OnMoneyChanged -= OnMoneyChanged;
		}
	}
}
