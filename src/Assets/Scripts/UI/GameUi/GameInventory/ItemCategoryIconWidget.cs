/*
 * Shows the category icon of an item holder's item, sized by height to 40, and enables the widget;
 * an item without a category icon disables it instead.
 */
using Controllers.World.Base;
using UI.GameUi.HUD;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    public class ItemCategoryIconWidget : UiBaseWidget
    {
        public UISprite CategoryIcon;

        public void UpdateView(ItemHolder itemHolder)
        {
            if (!string.IsNullOrEmpty(itemHolder.Item.BaseProperties.CategoryIcon))
            {
                GameHelper.SetSprite(CategoryIcon, itemHolder.Item.BaseProperties.CategoryIcon);
                GameHelper.SetSpriteSizeByHeight(CategoryIcon, 40, 40);
                Enable();
            }
            else
            {
                Disable(false);
            }
        }
    }
}
