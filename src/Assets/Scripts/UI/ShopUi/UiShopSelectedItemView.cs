/*
 * Drives the detail panel for one selected shop item. SetItem stores the item, resets the quantity
 * to one, builds a content row for each ItemsInPackage entry and shows the panel. Quantity changes
 * recompute the total price and every row's count. The buy collider only reports the item and
 * quantity through OnBuyClickedAction, and the owner calls OnItemBought on success. The panel also
 * follows the money balance through OnMoneyChanged and shows each signed change in a fading label.
 * Closing destroys the content rows, so the next SetItem starts from an empty grid.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.UI.ShopUi
{
    using Assets.Scripts.Controllers;
    using Assets.Scripts.Controllers.MainManagers;
    using Assets.Scripts.Models.Items;
    using Assets.Scripts.UI.GameUi.HUD;
    using Assets.Scripts.UI.UiHelpScripts;
    using UnityEngine;

    public class UiShopSelectedItemView : UiBaseWidget
    {
        [SerializeField] UiShopItemAmountSelectView ItemAmountSelectView;

        [SerializeField] GameObject _closeButtonGo;
        [SerializeField] GameObject _buyActionColliderGo;

        [SerializeField] private UILabel _itemNameLabel;
        [SerializeField] private UISprite _itemIconSprite;
        [SerializeField] private UILabel _itemAmountLabel;
        [SerializeField] private UILabel _priceLabel;
        [SerializeField] private UILabel _moneyBalanceLabel;

        [SerializeField] private UIGrid _itemsGrid;

        [SerializeField] private UiFadeOutLabel _moneyDiffLabel;
        [SerializeField] private UiFadeOutLabel _messageLabel;

        public Action<ItemBase, int> OnBuyClickedAction;

        ItemBase _currentSelectedItem;
        /// <summary>
        /// Maps a package entry key to its content row. It is created on the first SetItem, emptied
        /// on close and read on every quantity change.
        /// </summary>
        private Dictionary<string, ShopPackContentItemView> _packContentViews;

        int _itemAmount;

        /// <summary>
        /// The last balance seen, used to turn each new balance into a difference.
        /// </summary>
        private int _prevMoneyAmount;

        private int _spriteSize;
        protected override void OnInitialize()
        {
            UIEventListener.Get(_closeButtonGo).onClick += OnCloseClicked;
            UIEventListener.Get(_buyActionColliderGo).onClick += OnBuyClicked;

            ItemAmountSelectView.Initialize();

            ShopManager shopManager = GameManager.DataManager.ShopManager;
            shopManager.GameMoney.OnMoneyChanged += RefreshMoneyAmount;
            _moneyBalanceLabel.text = shopManager.GameMoney.GetMoneyAmount().ToString();
            // Seeded here, so the first OnMoneyChanged reports only the change since
            // initialization.
            _prevMoneyAmount = shopManager.GameMoney.GetMoneyAmount();
            _moneyDiffLabel.Disable();
            _messageLabel.Disable();

            _spriteSize = _itemIconSprite.height;
        }

        public void SetItem(ItemBase itemBase)
        {
            _currentSelectedItem = itemBase;
            _itemAmount = 1;
            CreateConcreteItemViews();
            UpdateItemInfo();

            this.Enable();
        }

        public void SetItemAmount(int amount)
        {
            _itemAmount = amount;
            UpdateItemInfo();
        }

        void RefreshMoneyAmount(int newAmount)
        {
            // For example, a balance of 500 that becomes 350 gives a diff of -150, shown as -150;
            // going from 500 to 650 shows +150.
            int diff = newAmount - _prevMoneyAmount;
            _prevMoneyAmount = newAmount;
            _moneyBalanceLabel.text = newAmount.ToString();
            UpdateMoneyDiffLabel(diff);
        }

        void UpdateMoneyDiffLabel(int diff)
        {
            // While the panel is inactive the difference is dropped, although the balance label
            // and the stored previous amount have already been updated.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // A zero change leaves the label untouched.
            if (diff < 0)
            {
                _moneyDiffLabel.SetText(diff.ToString(), 2f);
            }
            else if (diff > 0)
            {
                _moneyDiffLabel.SetText("+" + diff, 2f);
            }
        }

        void UpdateItemInfo()
        {
            _itemNameLabel.text = Localization.Get(_currentSelectedItem.BaseProperties.LocalizedName).ToUpper(); ;

            _itemIconSprite.spriteName = _currentSelectedItem.BaseProperties.Icon;
            GameHelper.SetSpriteSizeByHeight(_itemIconSprite, 230, 300);

            // The total price is the quantity times the unit ShopPrice; for example, 5 items at 40
            // each shows 200.
            _priceLabel.text = (_itemAmount * _currentSelectedItem.BaseProperties.ShopPrice.Value).ToString();
            _itemAmountLabel.text = "x" + _itemAmount;

            UpdateConcreteItemViews();
        }

        /// <summary>
        /// This method only adds rows, so the rows of the previously selected item must already
        /// have been destroyed by a close.
        /// </summary>
        void CreateConcreteItemViews()
        {
            if (_packContentViews == null)
            {
                _packContentViews = new Dictionary<string, ShopPackContentItemView>();
            }

            foreach (var packItem in _currentSelectedItem.BaseProperties.ItemsInPackage)
            {
                ItemBase concreteItem = Models.FactoryManager.ItemBasePool.GetItem(packItem.Key);

                GameObject itemRootGo = AssetResourcesManager.AddChildFromReference(_itemsGrid.gameObject, "ShopPackContentItemView");
                var packContentViewController = itemRootGo.GetComponent<ShopPackContentItemView>();

                packContentViewController.SetItem(concreteItem, packItem.Value);

                _packContentViews[packItem.Key] = packContentViewController;
            }

            _itemsGrid.repositionNow = true;
        }

        void UpdateConcreteItemViews()
        {
            foreach (var packItemView in _packContentViews)
            {
                // Each row shows its per-pack count times the chosen quantity; for example, 3 per
                // pack at x10 shows x30.
                int packItemAmount = _currentSelectedItem.BaseProperties.ItemsInPackage[packItemView.Key] * _itemAmount;
                packItemView.Value.SetAmount(packItemAmount);
            }
        }

        void DestroyConcreteItemViews()
        {
            foreach (var packItemView in _packContentViews)
            {
                Destroy(packItemView.Value.gameObject);
            }

            _packContentViews.Clear();
        }

        /// <summary>
        /// Closes only when the panel is enabled, so the row cleanup never runs on a panel that was
        /// never filled.
        /// </summary>
        public void ForceClose()
        {
            if (IsEnabled())
            {
                OnCloseClicked(null);
            }
        }

        void OnCloseClicked(GameObject go)
        {
            Disable(false);
            DestroyConcreteItemViews();

            _messageLabel.Disable();
            _moneyDiffLabel.Disable();
        }

        void OnBuyClicked(GameObject go)
        {
            if (OnBuyClickedAction != null)
            {
                OnBuyClickedAction(_currentSelectedItem, _itemAmount);
            }
        }

        void OnDestroy()
        {
            // Removes the money subscription added in OnInitialize, so the money object stops
            // calling into this destroyed view.
            UIEventListener.Get(_closeButtonGo).onClick -= OnCloseClicked;
            UIEventListener.Get(_buyActionColliderGo).onClick -= OnBuyClicked;

            ShopManager shopManager = GameManager.DataManager.ShopManager;
            shopManager.GameMoney.OnMoneyChanged -= RefreshMoneyAmount;

            _messageLabel.Disable();
            _moneyDiffLabel.Disable();
        }

        public void OnItemBought()
        {
            // No success message is shown while the panel is inactive.
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }

            _messageLabel.SetText(Localization.Get("ui-levelup_hint"), 2f);
        }
    }
}
