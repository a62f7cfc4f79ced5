/*
 * A shop row that sells an item for caps, a balance read and written through PlayerCaps. Init
 * fills the row and shows the buy-and-use button only for usable items. Both buttons first call
 * PayPrice; on success the item goes into the inventory or is used at once, then progress is
 * saved, the shop balance refreshed and a purchase event logged.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.LanguageSystem;
using Assets.Scripts.Models;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.Menu;
using UnityEngine;

namespace Assets.Scripts.UI.Craft
{
    public class ShopSlotController : MonoBehaviour
    {
        public UISprite IconSprite;
        public UILabel NameLabel;
        public UILabel DescriptionLabel;
        public UILabel PriceLabel;
        public GameObject BuyButton;
        public GameObject BuyAndUseButton;
        
        private ItemBase _item;
        private PlayerViewController _playerVC;
        private UiIngameShopView _shopView;

        public void Init(ItemBase item, PlayerViewController playerVC, UiIngameShopView shopView)
        {
            _playerVC = playerVC;
            _item = item;
            _shopView = shopView;
            IconSprite.spriteName = _item.IconSprite;

            IconSprite.MakePixelPerfect();
            NameLabel.text = Localization.Get(_item.LocalizedName);
            DescriptionLabel.text = Localization.Get(_item.Description);
            PriceLabel.text = _item.ShopPrice.ToString();

            BuyAndUseButton.SetActive(_item.Usable);

            UIEventListener.Get(BuyButton).onClick += BuyClicked;
            UIEventListener.Get(BuyAndUseButton).onClick += BuyAndUseClicked;
        }

        public void BuyClicked(GameObject go)
        {
            if (PayPrice())
            {
                // A new one-unit item is made for each attempt; when Inventory.Add returns false,
                // another new item is placed in the world at the equipment panel's drop place
                // instead.
                if (!_playerVC.Inventory.Add(ItemHolderFactory.GetItem(_item.Name, 1)))
                {
                    _playerVC.EquipmentPanel.DropPlace.CreateWorldObject(ItemHolderFactory.GetItem(_item.Name, 1));
                }

                _playerVC.InventoryPanel.Refresh();
                _playerVC.GameManager.SaveProgress(false);
                _shopView.RefreshBalance();

                _playerVC.GameManager.Analytics.LogEvent("Buy", _item.Name, _item.Name, 1);
            }
        }

        public void BuyAndUseClicked(GameObject go)
        {
            if (PayPrice())
            {
                _playerVC.UseItem(ItemHolderFactory.GetItem(_item.Name, 1));

                _playerVC.GameManager.SaveProgress(false);
                _shopView.RefreshBalance();

                _playerVC.GameManager.Analytics.LogEvent("Buy and use", _item.Name, _item.Name, 1);
            }
        }

        private bool PayPrice()
        {
            int caps = PlayerCaps.GetCaps();
            // A price equal to the balance is allowed and leaves 0; e.g. balance 100 and price 30
            // write 70. When the balance falls short, nothing is written.
            if (_item.ShopPrice <= caps)
            {
                caps -= _item.ShopPrice;
                PlayerCaps.WriteCaps(caps);
                return true;
            }
            
            return false;
        }
    }
}
