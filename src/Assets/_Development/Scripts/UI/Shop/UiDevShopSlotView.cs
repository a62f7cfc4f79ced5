/*
 * Shows one item in the list built by UiDevShopView, with its icon and localized name. Each click
 * puts one of that item into the player's inbox inventory, with no price or check. The inbox
 * controller is looked up once in SetItem.
 */
namespace UI.ShopUi
{
    using System.Collections.Generic;
    using Controllers;
    using Controllers.Characters.PlayerControllers;
    using Models.Items;
    using UI.UiHelpScripts;
    using UnityEngine;

    public class UiDevShopSlotView : MonoBehaviour
    {
        [SerializeField]
        private UISprite _icon;
        [SerializeField]
        private UILabel _name;
        private ItemBase _itemBase;
        private PlayerInboxController _inbox;

        public void SetItem(ItemBase itemBase)
        {
            _itemBase = itemBase;
            // The lookup happens at SetItem time, so the slot keeps pointing at the inbox of the
            // player that existed then.
            _inbox = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.InboxController;
            RefreshView();
            UIEventListener.Get(gameObject).onClick += OnSlotClicked;
        }

        void OnSlotClicked(GameObject go)
        {
            // A fresh one-entry dictionary is built per click, so every click adds exactly one
            // unit.
            _inbox.AddToInventory(new Dictionary<ItemBase, int>() { { _itemBase, 1 } });
        }

        void RefreshView()
        {
            GameHelper.SetSprite(_icon, _itemBase.BaseProperties.Icon);
            _name.text = Localization.Get(_itemBase.BaseProperties.LocalizedName);
        }
    }
}
