/*
 * Shows one buyable item in a shop category: the icon, upper-cased localized name, optional
 * localized type and shop price, all read from the item's ItemPropertiesBase in Init. A click
 * anywhere on the slot's own GameObject does not buy. It passes the slot to OnSlotBuyClicked,
 * whose listener reads SlotItem to decide what happens next.
 */
using System;

namespace Assets.Scripts.UI.ShopUi
{
    using Controllers;
    using Models.Items;
    using UiHelpScripts;

    public class ShopSlotView : UnityEngine.MonoBehaviour
    {
        public UISprite IconSprite;
        public UILabel NameLabel;
        public UILabel DescriptionLabel;

        public UILabel PriceLabel;
        
        public Action<ShopSlotView> OnSlotBuyClicked;
        private GameManager _gameManager;
        public ItemBase SlotItem { get; protected set; }

        public void Init(ItemBase item, GameManager gameManager)
        {
            _gameManager = gameManager;
            SlotItem = item;
            InitItemInfo();

            UIEventListener.Get(gameObject).onClick += BuyClicked;
        }

        void InitItemInfo()
        {
            ItemPropertiesBase itemProperties = SlotItem.GetItemProperty<ItemPropertiesBase>();
            IconSprite.spriteName = itemProperties.Icon;
            GameHelper.SetSpriteSizeByHeight(IconSprite, 200, 320);
            NameLabel.text = Localization.Get(itemProperties.LocalizedName).ToUpper();
            // When LocalizedType is null or empty, the description label keeps whatever text it
            // already had.
            if (!string.IsNullOrEmpty(itemProperties.LocalizedType))
            {
                DescriptionLabel.text = Localization.Get(itemProperties.LocalizedType);
            }
            PriceLabel.text = itemProperties.ShopPrice.Value.ToString();
        }

        public void BuyClicked(UnityEngine.GameObject go)
        {
            if (OnSlotBuyClicked != null)
            {
                OnSlotBuyClicked.Invoke(this);
            }
        }
    }
}
