/*
 * Shows one real-money store offer. It fills the icon, name and amount from a ShopItemMoneyModel,
 * shows the regular amount, discount percentage and tag only when the model calls for them, and
 * writes a price on the buy button. The price comes from the store product's localized metadata
 * when InAppPurchasesController.UnityStoreController is set, and from the model's default price
 * tag otherwise. A click on the buy collider sends the model's InnerName to the consumable
 * purchase call. Initialize must therefore run before any click, since it stores the model the
 * handler reads.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.MainManagers.InApps;
using Assets.Scripts.Models.ShopModels;
using Assets.Scripts.UI.UiHelpScripts;

namespace Assets.Scripts.UI.ShopUi
{
    public class ShopInappSlotView : UnityEngine.MonoBehaviour
    {
        public UISprite Icon;
        public UILabel NameLabel;
        public UILabel AmountLabel;

        [UnityEngine.SerializeField] private UiShopDiscountTabWidget _discountWidget;
        [UnityEngine.SerializeField] private UnityEngine.GameObject _buyColliderGo;

        public UnityEngine.GameObject RegularAmountObject;
        public UILabel RegularAmountLabel;

        public UnityEngine.GameObject TagObject;
        public UILabel TagLabel;

        public ButtonController BuyButton;

        ShopItemMoneyModel _itemModel;

        public void Initialize(ShopItemMoneyModel shopItem)
        {
            _itemModel = shopItem;
            // The icon's height is read before the sprite changes, so the new sprite is sized to
            // the height the prefab laid out; that value is passed as both size arguments.
            int height = Icon.height;
            Icon.spriteName = _itemModel.Icon;
            GameHelper.SetSpriteSizeByHeight(Icon, height, height);

            NameLabel.text = Localization.Get(_itemModel.LocalizedName).ToUpper();
            AmountLabel.text = _itemModel.Amount.ToString();

            _discountWidget.Initialize();

            InitializeProfitFields();
            SetPrice();

            UIEventListener.Get(_buyColliderGo).onClick += BuyClicked;
        }

        void InitializeProfitFields()
        {
            // The regular amount is shown only when it differs from the offered amount: Amount 120
            // with RegularAmount 100 shows 100 beside 120, while equal values hide it.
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
                // The product is looked up by the model's InnerName, the same id BuyClicked
                // purchases, so the shown price belongs to the product that is bought.
                var product = InAppPurchasesController.UnityStoreController.products.WithID(_itemModel.InnerName);
                BuyButton.Label.text = product.metadata.localizedPriceString + " " + product.metadata.isoCurrencyCode;
            }
            else
            {
                BuyButton.Label.text = _itemModel.DefaultPriceTag + "USD";
            }
        }

        public void BuyClicked(UnityEngine.GameObject go)
        {
            GameManager.Instance.DataManager.ShopManager.InAppPurchasesController.BuyConsumableByProductId(_itemModel.InnerName);
        }
    }
}
