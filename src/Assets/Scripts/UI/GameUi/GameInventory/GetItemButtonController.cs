/*
 * Button whose icon sprite is resized each time it is enabled, by calling
 * GameHelper.SetSpriteSizeByHeight with 90 and 90.
 */
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class GetItemButtonController : MonoBehaviour
    {
        public UISprite IconSprite;

        void OnEnable()
        {
            GameHelper.SetSpriteSizeByHeight(IconSprite, 90, 90);
        }

        
    }
}
