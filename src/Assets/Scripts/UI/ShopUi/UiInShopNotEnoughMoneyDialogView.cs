/*
 * Dialog shown from inside the shop when a purchase lacks money. Its money button asks the shop
 * view given to SetShopView to switch to the money tab, then closes. Without a shop view it only
 * closes, as the close button does.
 */
namespace Assets.Scripts.UI.ShopUi
{
    using UiBaseControllers;
    using UnityEngine;

    public class UiInShopNotEnoughMoneyDialogView : UiBaseDialogView
    {
        [SerializeField] private GameObject _gotoMoneyTabButton;
        [SerializeField] private GameObject _closeButton;
        private UiShopView _shopView;

        protected override void OnInitialize()
        {
            UIEventListener.Get(_gotoMoneyTabButton).onClick += OnMoneyButtonClicked;
            UIEventListener.Get(_closeButton).onClick += OnCloseButtonClicked;
        }

        public void SetShopView(UiShopView shopView)
        {
            _shopView = shopView;
        }

        void OnMoneyButtonClicked(GameObject go)
        {
            if (_shopView != null)
            {
                _shopView.ShowMoneyTab();
            }

            Close();
        }

        void OnCloseButtonClicked(GameObject go)
        {
            Close();
        }
    }
}
