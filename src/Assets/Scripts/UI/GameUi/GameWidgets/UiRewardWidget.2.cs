/*
 * Shows a single reward: ShowItem writes the count into the label and selects the icon sprite by
 * name.
 */
using Assets.Scripts.UI.GameUi.HUD;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameWidgets
{
    public class UiRewardWidget : UiBaseWidget
    {
        [SerializeField]
        private UILabel _countLabel;

        [SerializeField]
        private UISprite _icon;

        public void ShowItem(string itemIcon, int count)
        {
            _countLabel.text = count.ToString();
            _icon.spriteName = itemIcon;
        }
    }
}
