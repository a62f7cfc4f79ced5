/*
 * Runs the detail pane for the shop item the player picked. SetItem shows the item's name, icon,
 * total price for the chosen amount and one view for each item in its pack, then enables the pane.
 * From initialization until destruction it follows the money balance through the money-changed
 * event and flashes the signed difference for two seconds. Buying is handed to OnBuyClickedAction
 * with the item and amount. Pack views are created in SetItem and destroyed only on close, so each
 * new selection expects the previous one to have been closed.
 */
namespace UI.ShopUi
{
    using Controllers;
    using Controllers.MainManagers;
    using System.Collections.Generic;
    using UI.GameUi.HUD;
    using UI.UiHelpScripts;
    using UnityEngine;
    using Models.StaticData;
    using Models.Items;
    using static Models.FactoryManager;

    public class UiShopSelectedItemView : UiBaseWidget
    {
        [SerializeField]
        private UiShopItemAmountSelectView ItemAmountSelectView;
        [SerializeField]
        private GameObject _closeButtonGo;
        [SerializeField]
        private GameObject _buyActionColliderGo;
        [SerializeField]
        private UILabel _itemNameLabel;
        [SerializeField]
        private UISprite _itemIconSprite;
        [SerializeField]
        private UILabel _itemAmountLabel;
        [SerializeField]
        private UILabel _priceLabel;
        [SerializeField]
        private UILabel _moneyBalanceLabel;
        [SerializeField]
        private UIGrid _itemsGrid;
        [SerializeField]
        private UiFadeOutLabel _moneyDiffLabel;
        [SerializeField]
        private UiFadeOutLabel _messageLabel;

        /// <summary>
        /// Called with the selected item and chosen amount, and the subscriber carries out the
        /// purchase.
        /// </summary>
        public System.Action<ItemBase, int> OnBuyClickedAction;

        /// <summary>
        /// Pack views keyed by the contained item's key, so their amounts can be refreshed from
        /// ItemsInPackage without rebuilding them.
        /// </summary>
        private Dictionary<string, ShopPackContentItemView> _packContentViews;
        private ItemBase _currentSelectedItem;
        private int _itemAmount;
        /// <summary>
        /// This is the last balance seen, used to work out the difference on each money change.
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
            // The starting balance is recorded so the first change shows only its difference, for
            // example 500 then 450 shows -50.
            _prevMoneyAmount = shopManager.GameMoney.GetMoneyAmount();
            _moneyDiffLabel.Disable();
            _messageLabel.Disable();
            _spriteSize = _itemIconSprite.height;
        }

        public void SetItem(ItemBase itemBase)
        {
            _currentSelectedItem = itemBase;
            // Each new selection starts at an amount of 1.
            _itemAmount = 1;

            CreateConcreteItemViews();

            UpdateItemInfo();

            Enable();
        }

        public void SetItemAmount(int amount)
        {
            _itemAmount = amount;
            UpdateItemInfo();
        }

        private void RefreshMoneyAmount(int newAmount)
        {
            // For example, going from 450 to 700 gives a difference of 250, which is shown as
            // "+250".
            int diff = newAmount - _prevMoneyAmount;
            _prevMoneyAmount = newAmount;
            _moneyBalanceLabel.text = newAmount.ToString();
            UpdateMoneyDiffLabel(diff);
        }

        private void UpdateMoneyDiffLabel(int diff)
        {
            // While the pane is hidden the balance label still updates, but no difference is
            // flashed, since the fade label cannot start its coroutine then.
            if (!gameObject.activeInHierarchy)
                return;
            
            // A zero difference shows nothing, and a negative number already carries its own minus
            // sign.
            if (diff < 0)
            {
                _moneyDiffLabel.SetText(diff.ToString(), 2f);
            }
            else if (diff > 0)
            {
                _moneyDiffLabel.SetText("+" + diff.ToString(), 2f);
            }
        }

        private void UpdateItemInfo()
        {
            _itemNameLabel.text = Localization.Get(_currentSelectedItem.BaseProperties.LocalizedName).ToUpper();
            GameHelper.SetSprite(_itemIconSprite, _currentSelectedItem.BaseProperties.Icon);
            GameHelper.SetSpriteSizeByHeight(_itemIconSprite, 230, 300);
            // The total price is the amount times the unit shop price, for example 3 × 150 = 450.
            _priceLabel.text = (_itemAmount * _currentSelectedItem.BaseProperties.ShopPrice.Value).ToString();
            _itemAmountLabel.text = "x" + _itemAmount.ToString();

            UpdateConcreteItemViews();
        }

        //Для каждого айтема в покупке нужно сделать новый вью
        private void CreateConcreteItemViews()
        {
            // The dictionary exists only after the first SetItem, and the update and destroy
            // passes rely on that.
            if (_packContentViews == null)
            {
                _packContentViews = new Dictionary<string, ShopPackContentItemView>();
            }

            // Each key and its per-pack count produce a view instantiated from the
            // "ShopPackContentItemView" reference under the grid.
            foreach (KeyValuePair<string, int> item in _currentSelectedItem.BaseProperties.ItemsInPackage)
            {
                ItemBase itemBase = ItemBasePool.GetItem(item.Key);
                GameObject itemGo = AssetResourcesManager.AddChildFromReference(_itemsGrid.gameObject, "ShopPackContentItemView");
                ShopPackContentItemView itemView = itemGo.GetComponent<ShopPackContentItemView>();
                itemView.SetItem(itemBase, item.Value);
                _packContentViews[item.Key] = itemView;
            }

            _itemsGrid.repositionNow = true;
        }

        private void UpdateConcreteItemViews()
        {
            foreach (KeyValuePair<string, ShopPackContentItemView> item in _packContentViews)
            {
                // Each shown count is the per-pack count times the chosen amount, for example 5 ×
                // 3 = 15. The keys always exist here because the views were built from the same
                // item's ItemsInPackage.
                int newAmount = _currentSelectedItem.BaseProperties.ItemsInPackage[item.Key] * _itemAmount;
                item.Value.SetAmount(newAmount);
            }
        }

        private void DestroyConcreteItemViews()
        {
            foreach (var item in _packContentViews)
            {
                Destroy(item.Value.gameObject);
            }

            // Clearing keeps the dictionary for the next selection.
            _packContentViews.Clear();
        }

        public void ForceClose()
        {
            // The close steps run only while the pane is enabled, so an already closed pane is
            // left untouched.
            if(IsEnabled())
                OnCloseClicked(null);
        }

        private void OnCloseClicked(GameObject go)
        {
            Disable(false);
            DestroyConcreteItemViews();
            _messageLabel.Disable();
            _moneyDiffLabel.Disable();
        }

        private void OnBuyClicked(GameObject go)
        {
            // Nothing happens if no one is subscribed, and the pane stays open either way.
            if (OnBuyClickedAction != null)
                OnBuyClickedAction(_currentSelectedItem, _itemAmount);
            
        }

        private void OnDestroy()
        {
            // Unsubscribing here stops the money manager from calling into a destroyed view.
            UIEventListener.Get(_closeButtonGo).onClick -= OnCloseClicked;
            UIEventListener.Get(_buyActionColliderGo).onClick -= OnBuyClicked;
            
            ShopManager shopManager = GameManager.DataManager.ShopManager;
            shopManager.GameMoney.OnMoneyChanged -= RefreshMoneyAmount;
            _messageLabel.Disable();
            _moneyDiffLabel.Disable();
        }

        public void OnItemBought()
        {
            // The message is skipped while the pane is hidden, because the fade label cannot run
            // its coroutine then.
            if (!gameObject.activeInHierarchy)
                return;

            _messageLabel.SetText(Localization.Get("ui-levelup_hint"), 2f) ;
        }
    }
}
