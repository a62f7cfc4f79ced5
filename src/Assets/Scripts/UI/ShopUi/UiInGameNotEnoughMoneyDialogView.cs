/*
 * Dialog shown during play when money runs short. Its money button acts through the player's input
 * binder as if the shop button had been pressed, then closes the dialog; the close button only
 * closes it.
 */
namespace Assets.Scripts.UI.ShopUi
{
    using Controllers;
    using UiBaseControllers;
    using UnityEngine;

    public class UiInGameNotEnoughMoneyDialogView : UiBaseDialogView
    {
        [SerializeField] private GameObject _gotoMoneyTabButton;
        [SerializeField] private GameObject _closeButton;
        private UiShopView _shopView;

        protected override void OnInitialize()
        {
            UIEventListener.Get(_gotoMoneyTabButton).onClick += OnMoneyButtonClicked;
            UIEventListener.Get(_closeButton).onClick += OnCloseButtonClicked;
        }

        void OnMoneyButtonClicked(GameObject go)
        {
            GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder.ShopButtonClicked(null);
            Close();
        }

        void OnCloseButtonClicked(GameObject go)
        {
            Close();
        }
    }
}
