/*
 * A dialog shown when money is short inside the shop. The owning shop view is passed in through
 * SetShopView, and the money button switches that view to its money tab before closing. If no shop
 * view was set, the money button only closes the dialog.
 */
namespace UI.ShopUi
{
    using UI.UiBaseControllers;
    using UI.UiHelpScripts;
    using UnityEngine;

    public class UiInShopNotEnoughMoneyDialogView : UiBaseDialogView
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

        /// <summary>
        /// This must be called after the dialog is shown for the money button to switch tabs.
        /// </summary>
        public void SetShopView(UiShopView shopView)
        {
            _shopView = shopView;
        }

        private void OnMoneyButtonClicked(GameObject go)
        {
            if (_shopView != null)
            {
                _shopView.ShowMoneyTab();
            }

            Close();
        }

        private void OnCloseButtonClicked(GameObject go)
        {
            Close();
        }
    }
}
