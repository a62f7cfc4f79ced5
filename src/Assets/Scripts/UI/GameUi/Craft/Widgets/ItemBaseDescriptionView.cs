/*
 * Shows an item's icon at a fixed 180 by 180 size, its localized name in upper case and its
 * localized description.
 */
using UI.GameUi.HUD;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.Craft
{
    public class ItemBaseDescriptionView : UiBaseWidget
    {
        [SerializeField] private UISprite _itemIcon;
        [SerializeField] private UILabel _itemNameLabel;
        [SerializeField] private UILabel _itemDescriptionLabel;

        
        public void SetItem(Models.Items.ItemBase item)
        {
            GameHelper.SetSprite(_itemIcon, item.BaseProperties.Icon);
            // Unlike the craft cells, which keep their own height, the icon here is always set to
            // 180.
            GameHelper.SetSpriteSizeByHeight(_itemIcon, 180, 180);
            _itemNameLabel.text = Localization.Get(item.BaseProperties.LocalizedName).ToUpper();
            _itemDescriptionLabel.text = Localization.Get(item.BaseProperties.LocalizedDescription);
            
        }

    }
}
