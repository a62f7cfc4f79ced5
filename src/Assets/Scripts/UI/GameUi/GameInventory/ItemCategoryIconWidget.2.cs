/*
 * Shows the item's category icon at a fixed height of 40 when the item defines one, and disables
 * the widget otherwise.
 */
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class ItemCategoryIconWidget : UiBaseWidget
    {
        public UISprite CategoryIcon;

        /// <summary>
        /// Expects a holder with an Item; the slot view calls this only for occupied slots.
        /// </summary>
        public void UpdateView(ItemHolder itemHolder)
        {
            if (!string.IsNullOrEmpty(itemHolder.Item.BaseProperties.CategoryIcon))
            {
                CategoryIcon.spriteName = itemHolder.Item.BaseProperties.CategoryIcon;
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
