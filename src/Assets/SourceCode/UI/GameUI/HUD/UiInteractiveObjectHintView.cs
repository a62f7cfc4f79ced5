/*
 * Widget that shows the hint text passed in through PlayerUiController.SetCenterInfoText.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using UiBaseControllers;
    using UnityEngine;

    public class UiInteractiveObjectHintView : UiBaseWidget
    {
        [SerializeField]
        private UILabel _hintTextLabel;

        public void SetText(string textToShow)
        {
            _hintTextLabel.text = textToShow;
        }
    }
}
