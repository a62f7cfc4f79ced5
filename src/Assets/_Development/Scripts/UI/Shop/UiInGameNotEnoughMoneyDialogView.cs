/*
 * A dialog shown when money is short outside the shop. The money button fires the player's shop
 * button handler through the input binder and then closes the dialog. The close button only closes
 * it.
 */
namespace UI.ShopUi
{
    using UI.UiBaseControllers;
    using UI.UiHelpScripts;
    using UnityEngine;

    public class UiInGameNotEnoughMoneyDialogView : UiBaseDialogView
    {
        [SerializeField]
        private GameObject _gotoMoneyTabButton;
        [SerializeField]
        private GameObject _closeButton;

        private UiShopView _shopView;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            UIEventListener.Get(_gotoMoneyTabButton).onClick += OnMoneyButtonClicked;
            UIEventListener.Get(_closeButton).onClick += OnCloseButtonClicked;
        }

        private void OnMoneyButtonClicked(GameObject go)
        {
            // The shop opens through the same handler as the player's own shop button, with null
            // passed as the clicked object.
            Controllers.GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder.ShopButtonClicked(null);
            
            Close();
        }

        private void OnCloseButtonClicked(GameObject go)
        {
            Close();
        }
    }
}
