/*
 * Shows the icon, localized name and localized type of the item in a selected slot, and hides
 * itself when there is no item. SetItem is the only way in, and it records the holder so that
 * GetCurrentItem can return it later.
 */
using Controllers.World.Base;
using UI.GameUi.HUD;

namespace UI.InventoryControllers
{
    public class UiSelectedSlotItemInfoWidget : UiBaseWidget
    {
        public UISprite ItemIcon;
        public UILabel ItemNameLabel;
        public UILabel ItemDescriptionLabel;

        private ItemHolder _currentItem;

        protected override void OnInitialize()
        {
            Disable();
        }

        public void SetItem(ItemHolder itemHolder)
        {
            // The holder is stored before the check, so GetCurrentItem returns whatever was passed
            // here, even a null holder or a holder with no item.
            _currentItem = itemHolder;

            if (itemHolder != null && itemHolder.Item != null)
            {
                ItemIcon.spriteName = itemHolder.Item.BaseProperties.Icon;
                GameHelper.SetSpriteSizeByHeight(ItemIcon, 92, 92);
                ItemNameLabel.text = Localization.Get(itemHolder.Item.BaseProperties.LocalizedName);
                ItemDescriptionLabel.text = Localization.Get(itemHolder.Item.BaseProperties.LocalizedType);
                Enable();
            }
            else
            {
                Disable();
            }
        }

        public ItemHolder GetCurrentItem()
        {
            return _currentItem;
        }
    }
}
