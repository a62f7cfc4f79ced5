/*
 * Main menu buttons panel. On initialization it sets up the language selector, shows the player's
 * user name and assigns a handler to each button. New game asks for confirmation first, and then
 * new game and continue both just close this panel. Options opens the options dialog and hides the
 * menu buttons. Shop, achievements, ratings and exit hand off to the display manager, the social
 * manager or the application.
 */
using Assets.Scripts.UI.MainMenuUi.MainMenuDialogs;
using Assets.Scripts.UI.MainMenuUi.MainMenuOthers;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using System.Collections.Generic;
using Assets.Scripts.Network;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi
{
    public class UiMainMenuButtonsPanel : UiBasePanelView
    {
        public UILabel PlayerIdText;
        public LanguageSelector LanguageWidget;

        public GameObject NewGameButton;
        public GameObject ContinueGameButton;
        public GameObject OptionsButton;
        public GameObject ShopButton;
        public GameObject AchievementsButton;
        public GameObject RatingsButton;
        public GameObject ExitButton;

        protected override void OnInitialize() {
            LanguageWidget.Initialize();
            // The user name comes from the network API's current user, which must therefore exist
            // before this panel initializes.
            PlayerIdText.text = "Player Id: "+ GameManager.DataManager.NetworkPart.NetworkApi.User.UserName;
            // These handlers are assigned, not added, so each replaces whatever handler the button
            // had.
            UIEventListener.Get(NewGameButton).onClick = NewGameClicked;
            UIEventListener.Get(ContinueGameButton).onClick = ContinueGameClicked;
            UIEventListener.Get(OptionsButton).onClick = OptionsClicked;
            UIEventListener.Get(ShopButton).onClick = OnShopClicked;
            UIEventListener.Get(ExitButton).onClick = ExitClicked;
            UIEventListener.Get(AchievementsButton).onClick = AchievementsClicked;
            UIEventListener.Get(RatingsButton).onClick = RatingsClicked;
        }


        private void NewGameClicked(GameObject go) {
            Dictionary<string, object> showParams =
                new Dictionary<string, object> {{"text", "ui-confirm_delete_progress"}, {"title", "ui-warning"}};

            UiConfirmDialogView confirmDialogView = 
                GameManager.DisplayManager.ShowDialogView("ConfirmDialogView", showParams) as UiConfirmDialogView;

            // The panel closes only if the confirm dialog fires OnConfirm.
            confirmDialogView.OnConfirm += StartNewGame;
        }

        private void ContinueGameClicked(GameObject go) {
            ContinueGame();
        }

        private void ContinueGame() {
            Close();
        }

        private void StartNewGame() {
            Close();
        }

        private void OptionsClicked(GameObject go) {
            // The dialog is told which mode to restore on Back, and the buttons are hidden while
            // it is open. UiMainMenuScreenView maps both mode names to showing and hiding this
            // panel.
            Dictionary<string, object> showParams = new Dictionary<string, object> { { "screen_view_mode", "ShowMainMenuButtons" } };
            GameManager.DisplayManager.ShowDialogView("MainMenuOptionsDialog", showParams);
            GameManager.DisplayManager.SetScreenViewMode("HideMainMenuButtons");
        }

        private void OnShopClicked(GameObject go) {
            GameManager.DisplayManager.ShowPanelView("IngameShopPanel", null, false);
        }

        private void ExitClicked(GameObject go) {
            // Application.Quit has no effect inside the Unity editor.
            Application.Quit();
        }

        private void AchievementsClicked(GameObject go) {
            GameManager.DataManager.NetworkPart.SocialManager.AchievementsController.ShowUI();
        }

        private void RatingsClicked(GameObject go) {
            GameManager.DataManager.NetworkPart.SocialManager.RatingsController.ShowUI();
        }

    }
}
