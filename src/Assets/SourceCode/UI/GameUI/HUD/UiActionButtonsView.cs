/*
 * Connects the gameplay action buttons to the player's input binder and keeps the pick-up button
 * in step with the nearby item. OnInitialize runs through the base widget's Initialize after the
 * player exists, because it reads the player's InputPlayerBinder directly. UpdateGetItemButton is
 * driven from PlayerUiController.UpdateGetItemButton.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers;
    using Controllers.Characters.PlayerControllers;
    using Models.Items;
    using UiBaseControllers;
    using UiHelpScripts;
    using UnityEngine;

    public class UiActionButtonsView : UiBaseWidget
    {
        public ButtonController AttackButton;
        public ButtonController UseButton;
        public GameObject JumpButton;
        public GameObject GetItemFromGroundButton;

        public GameObject ShopButton;

        public GameObject DevShopButton;


        #region Overrides

        /// <summary>
        /// Use and Attack are bound to onPress, so the binder gets both the press and the release
        /// of those buttons. Jump, pick-up and shop are bound to onClick. The handlers are added
        /// with += and never removed here, so calling Initialize twice would bind each button
        /// twice.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();
            PlayerViewController player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            UIEventListener.Get(UseButton.gameObject).onPress += player.InputController.InputPlayerBinder.UseButtonPressed;
            UIEventListener.Get(AttackButton.gameObject).onPress += player.InputController.InputPlayerBinder.AttackButtonPressed;
            UIEventListener.Get(JumpButton).onClick += player.InputController.InputPlayerBinder.JumpButtonClicked;
            UIEventListener.Get(GetItemFromGroundButton).onClick += player.InputController.InputPlayerBinder.GetItemFromGroundClicked;
            UIEventListener.Get(ShopButton).onClick += player.InputController.InputPlayerBinder.ShopButtonClicked;

            UIEventListener.Get(DevShopButton).onClick += OpenDevShop;
        }

        /// <summary>
        /// Opens the "DevShop" panel with no parameters and false as the third argument.
        /// </summary>
        private void OpenDevShop(GameObject go)
        {
            GameManager.DisplayManager.ShowPanelView("DevShop",null,false);
        }

        #region Get Item From Ground 

        /// <summary>
        /// A null item means there is nothing to pick up, so the button is hidden. Otherwise the
        /// item's icon is copied onto the button before the button is shown, so it never appears
        /// with a stale icon.
        /// </summary>
        public void UpdateGetItemButton(ItemBase itemBase)
        {
            if (itemBase == null)
            {
                GetItemFromGroundButton.SetActive(false);
                return;
            }
 
            ButtonController b = GetItemFromGroundButton.GetComponent<ButtonController>();
            b.SetIconSprite(itemBase.BaseProperties.Icon);
            GetItemFromGroundButton.SetActive(true);
        }

        #endregion

        #endregion

    }
}
