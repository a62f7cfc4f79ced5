/*
 * Holds the inspector-assigned root, background, icon and label of a menu button, with no
 * behaviour of its own.
 */
namespace UI.MainMenuUi.MainMenuOthers
{
    using UnityEngine;

    public class UiMenuButton : MonoBehaviour
    {
        public GameObject Root;
        public UISprite Background;
        public UISprite Icon;
        public UILabel Label;
    }
}
