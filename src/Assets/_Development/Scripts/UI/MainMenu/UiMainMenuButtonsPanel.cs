/*
 * Runs the main menu buttons panel. Initialization sets up the language widget, shows the user
 * name, binds each button to its handler and opens the daily bonus panel when one is available.
 * New game asks for confirmation and then starts the intro, while continue loads the save. Both of
 * those then close this panel. Options opens a dialog and tells the screen to hide these buttons,
 * which UiMainMenuScreenView does by matching the mode name.
 */
namespace UI.MainMenuUi
{
    using System.Collections.Generic;
    using Controllers;
    using UI.MainMenuControllers;
    using UI.MainMenuUi.MainMenuDialogs;
    using UI.MainMenuUi.MainMenuOthers;
    using UI.UiBaseControllers;
    using UnityEngine;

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

        protected override void OnInitialize()
        {
            // The language selector has no Initialize call of its own, so the panel starts it here
            // before its flag is needed.
            LanguageWidget.Initialize();
            PlayerIdText.text = "Player Id: " + GameManager.DataManager.NetworkPart.NetworkApi.User.UserName;
            // Handlers are assigned with = rather than +=, which replaces any earlier delegate, so
            // running initialization again does not stack duplicate handlers.
            UIEventListener.Get(NewGameButton).onClick = NewGameClicked;
            UIEventListener.Get(ContinueGameButton).onClick = ContinueGameClicked;
            UIEventListener.Get(OptionsButton).onClick = OptionsClicked;
            UIEventListener.Get(ShopButton).onClick = OnShopClicked;
            UIEventListener.Get(ExitButton).onClick = ExitClicked;
            UIEventListener.Get(AchievementsButton).onClick = AchievementsClicked;
            UIEventListener.Get(RatingsButton).onClick = RatingsClicked;
            if (GameManager.GiveawayManager.DailyBonusAvailable)
            {
                // The daily bonus panel is built from this prefab path and initialized right after
                // it is shown.
                var panel = UiMenuPanel.ShowPanel("Prefabs/UI/DailyBonusPanel") as UiDailyBonusPanel;
                //Init daily bonus panel
                panel.Init();
            }
        }

        void NewGameClicked(GameObject go)
        {
            // Text and title are passed as "ui-" keys, the same form the shop views pass to
            // Localization.Get.
            Dictionary<string, object> confirmDialogArgs = new Dictionary<string, object>()
            {
                {"text", "ui-confirm_delete_progress"},
                {"title", "ui-warning"},
            };

            // Only the confirm event is subscribed, so progress is reset through StartNewGame only
            // after the player confirms.
            var confirmDialog = GameManager.DisplayManager.ShowDialogView("ConfirmDialogView", confirmDialogArgs);
            (confirmDialog as UiConfirmDialogView).OnConfirm += StartNewGame;
        }

        void ContinueGameClicked(GameObject go)
        {
            ContinueGame();
        }

        void ContinueGame()
        {
            // The panel closes only after the load has been requested.
            GameManager.DataManager.SaveLoadManager.LoadGame();
            Close();
        }

        void StartNewGame()
        {
            // The intro starts first and then this panel closes, the same order ContinueGame uses.
            GameManager.DataManager.SaveLoadManager.StartIntro();
            Close();
        }

        void OptionsClicked(GameObject go)
        {
            // The options dialog receives "ShowMainMenuButtons" as its screen mode while the
            // screen switches to "HideMainMenuButtons" now. Both strings must match the ones
            // tested in UiMainMenuScreenView.SetScreenMode, or the buttons will not hide or
            // return.
            Dictionary<string, object> viewArgs = new Dictionary<string, object>()
                                                      {
                                                          {"screen_view_mode", "ShowMainMenuButtons"}
                                                      };
            GameManager.DisplayManager.ShowDialogView("MainMenuOptionsDialog", viewArgs);
            // set screenMode at UiMainMenuScreenView
            GameManager.DisplayManager.SetScreenViewMode("HideMainMenuButtons");
        }

        void OnShopClicked(GameObject go)
        {
            // Opens the in-game shop panel with no arguments.
            GameManager.DisplayManager.ShowPanelView("IngameShopPanel", null, false);
        }

        void ExitClicked(GameObject go)
        {
            // Application.Quit is ignored when running inside the Unity editor.
            Application.Quit();
        }

        void AchievementsClicked(GameObject go)
        {
            GameManager.DataManager.NetworkPart.SocialManager.AchievementsController.ShowUI();
        }

        void RatingsClicked(GameObject go)
        {
            GameManager.DataManager.NetworkPart.SocialManager.RatingsController.ShowUI();
        }
    }
}
