/*
 * One row of the legacy conversion list: the item's icon, looked up by item name, and a count
 * label.
 */
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameDialogs.ConvertLegacySaveDialog
{
    public class ConvertLegacySaveListItem : MonoBehaviour
    {
        public UISprite ItemIcon;

        public UILabel ItemsCountLabel;
        
        public void Initialize(string itemName, int count)
        {
            var itemBase = Controllers.MainManagers.ModelsManager.ModelsData.AllItems[itemName];

            GameHelper.SetSprite(ItemIcon, itemBase.BaseProperties.Icon);
            GameHelper.SetSpriteSizeByHeight(ItemIcon, 135, 135);

            // A count of 5 shows as "x5".
            ItemsCountLabel.text = "x" + count;
        }
    }
}
