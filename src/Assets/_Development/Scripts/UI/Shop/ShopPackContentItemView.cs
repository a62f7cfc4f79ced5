/*
 * Shows one item of a pack as an icon plus an "x<amount>" label. SetAmount can be called alone to
 * change the count when the bought quantity changes.
 */
namespace UI.ShopUi
{
    using Models.Items;
    using UI.UiHelpScripts;
    using UnityEngine;

    public class ShopPackContentItemView : MonoBehaviour
    {
        [SerializeField]
        private UISprite _icon;
        [SerializeField]
        private UILabel _amountlabel;

        public void SetItem(ItemBase item, int amount)
        {
            GameHelper.SetSprite(_icon, item.BaseProperties.Icon);
            // The new sprite is sized from the icon's current height and width.
            GameHelper.SetSpriteSizeByHeight(_icon, _icon.height, _icon.width);
            SetAmount(amount);
        }

        public void SetAmount(int amount)
        {
            _amountlabel.text = "x" + amount.ToString();
        }


    }
}
