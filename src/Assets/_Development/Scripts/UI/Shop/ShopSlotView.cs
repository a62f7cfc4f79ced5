/*
 * Fills a slot for an item priced in the shop's in-game price. Init stores the item and fills the
 * icon, upper-cased localized name, optional type text and price, then hooks a click on the whole
 * slot. A click passes the slot itself to OnSlotBuyClicked, so the listener reads SlotItem to
 * learn which item was chosen.
 */
namespace UI.ShopUi
{
    using System;
    using Controllers;
    using Models.Items;
    using Models.StaticData;
    using UI.UiHelpScripts;
    using UnityEngine;

    public class ShopSlotView : MonoBehaviour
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
            // Each Init adds another click handler, so Init should run once per slot.
            UIEventListener.Get(gameObject).onClick += BuyClicked;
        }

        void InitItemInfo()
        {
            ItemPropertiesBase itemProps = SlotItem.GetItemProperty<ItemPropertiesBase>();

            GameHelper.SetSprite(IconSprite, itemProps.Icon);
            // The icon is fitted to fixed sizes of 200 and 320, not to the prefab's own sprite
            // size.
            GameHelper.SetSpriteSizeByHeight(IconSprite, 200, 320);
            NameLabel.text = Localization.Get(itemProps.LocalizedName).ToUpper();

            // With an empty type key, the description label keeps whatever text it already had.
            if (!string.IsNullOrEmpty(itemProps.LocalizedType))
            {
                DescriptionLabel.text = Localization.Get(itemProps.LocalizedType);
            }

            PriceLabel.text = itemProps.ShopPrice.Value.ToString();
        }

        public void BuyClicked(GameObject go)
        {
            if (OnSlotBuyClicked != null)
                OnSlotBuyClicked(this);
        }
    }
}
