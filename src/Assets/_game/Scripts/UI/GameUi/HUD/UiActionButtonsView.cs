/*
 * Wires the on-screen action buttons to the player's input binder and keeps two buttons' looks in
 * step with game state. OnInitialize reads the player from the game manager, so the player must
 * already exist by then. Press events go to the use and attack handlers, and click events go to
 * jump, pickup, shop and auto-aim. The pickup button's visibility and icon follow the item passed
 * to UpdateGetItemButton, and the auto-aim background follows the mode passed to
 * ChangeAutoAimButtonColor.
 */
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiActionButtonsView : UiBaseWidget
    {
        public ButtonController AttackButton;
        public GameObject JumpButton;
        public ButtonController UseButton;
        public GameObject GetItemFromGroundButton;
        public GameObject ShopButton;
        public GameObject DevShopButton;
        
        public GameObject AutoAimButton;
        public Color AutoAimEnableColor;
        public Color AutoAimDisableColor;
        
        private ButtonController _autoAimButtonController;
        
        protected override void OnInitialize()
        {
            base.OnInitialize();
            var inputController = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            // Use and attack listen to onPress, which NGUI fires on both press and release with a
            // bool, so the binder can tell a held button from a released one.
            UIEventListener.Get(UseButton.gameObject).onPress += inputController.InputController.InputPlayerBinder.UseButtonPressed;
            UIEventListener.Get(AttackButton.gameObject).onPress += inputController.InputController.InputPlayerBinder.AttackButtonPressed;
            UIEventListener.Get(JumpButton).onClick += inputController.InputController.InputPlayerBinder.JumpButtonClicked;
            UIEventListener.Get(GetItemFromGroundButton).onClick += inputController.InputController.InputPlayerBinder.GetItemFromGroundClicked;
            UIEventListener.Get(ShopButton).onClick += inputController.InputController.InputPlayerBinder.ShopButtonClicked;
            UIEventListener.Get(AutoAimButton).onClick += inputController.InputController.InputPlayerBinder.AutoAimButtonClicked;
            // The dev shop opens a panel by name instead of going through the input binder.
            UIEventListener.Get(DevShopButton).onClick += OpenDevShop;
            // These parses overwrite whatever colors were set on the public fields in the
            // inspector.
            ColorUtility.TryParseHtmlString("#5CFB6EFF", out AutoAimEnableColor);
            ColorUtility.TryParseHtmlString("#FF8181FF", out AutoAimDisableColor);

        }

        private void OpenDevShop(GameObject go)
        {
           
            GameManager.DisplayManager.ShowPanelView("DevShop", null, false);
        }

        public void UpdateGetItemButton(Models.Items.ItemBase itemBase)
        {
            // A null item hides the pickup button. Any other item shows it with that item's icon.
            if (itemBase == null)
            {
                GetItemFromGroundButton.SetActive(false);
            }
            else
            {
                var buttonControl = GetItemFromGroundButton.GetComponent<ButtonController>();
                buttonControl.SetIconSprite(itemBase.BaseProperties.Icon);
                GetItemFromGroundButton.SetActive(true);
            }
        }

        public void ChangeAutoAimButtonColor(bool autoAimMode)
        {
            if (_autoAimButtonController == null)
            {
                // The button controller is looked up on first use and cached for later calls.
                _autoAimButtonController = AutoAimButton.GetComponent<ButtonController>();
            }

            _autoAimButtonController.BackgroundSprite.color = autoAimMode ? AutoAimEnableColor : AutoAimDisableColor;

        }
    }
}
