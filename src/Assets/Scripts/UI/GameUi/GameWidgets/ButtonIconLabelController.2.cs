/*
 * Holds a button's icon sprite and label for other code to set.
 */
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameWidgets
{
    public class ButtonIconLabelController : MonoBehaviour
    {
        public UISprite Icon;
        public UILabel Label;
    }
}
