/*
 * Shows one entry in a pack's content list: the item's icon, sized through GameHelper from the
 * sprite's current height and width, and an amount label written as x followed by the count.
 */
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.ShopUi
{
    using Models.Items;

    public class ShopPackContentItemView : MonoBehaviour
    {
        [SerializeField] private UISprite _icon;
        [SerializeField] private UILabel _amountlabel;

        public void SetItem(ItemBase item, int amount)
        {
            _icon.spriteName = item.BaseProperties.Icon;
            GameHelper.SetSpriteSizeByHeight(_icon, _icon.height, _icon.width);
            SetAmount(amount);
        }

        public void SetAmount(int amount)
        {
            _amountlabel.text = "x" + amount;
        }
    }
}
