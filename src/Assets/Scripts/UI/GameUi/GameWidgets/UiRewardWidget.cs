/*
 * Shows one reward entry: the count as text and the icon taken from the itemIcon string through
 * GameHelper.SetSprite.
 */
using UI.GameUi.HUD;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameWidgets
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
            GameHelper.SetSprite(_icon, itemIcon);
        }
    }
}
