/*
 * Fills one slot for a real-money item. Initialize sets the icon, name, amount, discount and tag
 * from the model, writes the price text and hooks the buy collider. The price comes from the store
 * controller's product data when that controller exists, and otherwise from the model's default
 * price tag. Buying hands the model's inner name to the purchase controller as a consumable
 * product id, so that name must match a store product id.
 */
namespace UI.ShopUi
{
    using Controllers;
    using Controllers.MainManagers.InApps;
    using Models.ShopModels;
    using UI.UiHelpScripts;
    using UnityEngine;

    public class ShopInappSlotView : MonoBehaviour
    {
        public UISprite Icon;
        public UILabel NameLabel;
        public UILabel AmountLabel;

        [SerializeField]
        private UiShopDiscountTabWidget _discountWidget;
        [SerializeField]
        private GameObject _buyColliderGo;

        public GameObject RegularAmountObject;
        public UILabel RegularAmountLabel;

        public GameObject TagObject;
        public UILabel TagLabel;
        public ButtonController BuyButton;

        private ShopItemMoneyModel _itemModel;

        public void Initialize(ShopItemMoneyModel shopItem)
        {
            _itemModel = shopItem;

            // The icon height is read before the sprite changes and then passed as both size
            // arguments, so the new sprite is fitted to the prefab's original height.
            int height = Icon.height;
            Icon.spriteName = _itemModel.Icon;
            GameHelper.SetSpriteSizeByHeight(Icon, height, height);

            NameLabel.text = Localization.Get(_itemModel.LocalizedName).ToUpper();
            AmountLabel.text = _itemModel.Amount.ToString();

            _discountWidget.Initialize();

            InitializeProfitFields();

            SetPrice();

            // Initialize should run only once per slot, because each call adds one more click
            // handler.
            UIEventListener.Get(_buyColliderGo).onClick += BuyClicked;
        }

        void InitializeProfitFields()
        {
            // The regular amount is shown only when it differs from the granted amount, for
            // example 120 granted against a regular 100.
            if (_itemModel.Amount != _itemModel.RegularAmount)
            {
                RegularAmountLabel.text = _itemModel.RegularAmount.ToString();
                RegularAmountLabel.enabled = true;

                RegularAmountObject.SetActive(true);
            }
            else
            {
                RegularAmountObject.SetActive(false);
                RegularAmountLabel.enabled = false;
            }

            _discountWidget.SetDiscountPercent(_itemModel.PlusPercent);

            // The tag row is hidden for a null or empty tag, and otherwise the tag is shown
            // through Localization.Get.
            if (!string.IsNullOrEmpty(_itemModel.Tag))
            {
                TagObject.SetActive(true);
                TagLabel.text = Localization.Get(_itemModel.Tag);
            }
            else
            {
                TagObject.SetActive(false);
            }
        }

        void SetPrice()
        {
            if (InAppPurchasesController.UnityStoreController != null)
            {
                var product = InAppPurchasesController.UnityStoreController.products.WithID(_itemModel.InnerName);
                // The text is the store's localized price string, a space, then the ISO currency
                // code of the product found by the model's inner name.
                BuyButton.Label.text = product.metadata.localizedPriceString + " " + product.metadata.isoCurrencyCode;
            }
            else
            {
                // With no store controller, "USD" is appended directly to the model's default
                // price tag.
                BuyButton.Label.text = _itemModel.DefaultPriceTag + "USD";
            }
        }

        public void BuyClicked(GameObject go)
        {
            // The purchase goes through GameManager.Instance, while the price text reads the
            // static store controller.
            GameManager.Instance.DataManager.ShopManager.InAppPurchasesController.BuyConsumableByProductId(_itemModel.InnerName);
        }
    }
}
