/*
 * In-game menu that switches the screen to "HUD_Empty" on open and offers save, error log,
 * options, respawn, exit and close. Save and close restore the previous screen mode before
 * closing, while respawn and the error log close without restoring it. Options opens another
 * dialog and leaves this menu open. Exit asks for confirmation first and, once confirmed, saves
 * and quits the application.
 */
using System.Collections.Generic;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameDialogs
{
    public class UiIngameOptionsView : UiBaseDialogView
    {
        public GameObject CloseWindowButton;
        public GameObject SaveButton;
        public GameObject ErrorsButton;
        public GameObject OptionsButton;
        public GameObject ExitButton;
        public GameObject RespawnButton;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            UIEventListener.Get(SaveButton).onClick += OnSaveClicked;
            UIEventListener.Get(ErrorsButton).onClick += OnErrorLogButtonClicked;
            UIEventListener.Get(OptionsButton).onClick += OnOptionsClicked;
            UIEventListener.Get(RespawnButton).onClick += OnRespawnPlayerClicked;
            UIEventListener.Get(ExitButton).onClick += OnExitClicked;
            UIEventListener.Get(CloseWindowButton).onClick += OnCloseClicked;
        
            // Only the paths that call SwitchToPreviousScreenMode undo this mode change.
            CurrentScreen.SetScreenMode("HUD_Empty");
        }

        private void OnRespawnPlayerClicked(GameObject go)
        {
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerMovementController.RespawnController.Respawn();
            Close();
        }

        private void OnErrorLogButtonClicked(GameObject go)
        {
            GameManager.DisplayManager.ShowDialogView("ErrorsLogPanel");
            Close();
        }

        private void OnSaveClicked(GameObject go)
        {
            // The notification is shown before the save itself runs.
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.ShowNotification(Localization.Get("ui-game_saved"), 3f);
            SaveGame(); 
        }

        void SaveGame()
        {
			GameManager.DataManager.MainGameLogic.SaveLoadManager.SaveGame(false);
            CurrentScreen.SwitchToPreviousScreenMode();
            Close();
        }

        private void OnOptionsClicked(GameObject go)
        {
            GameManager.DisplayManager.ShowDialogView("MainMenuOptionsDialog");
        }

        void OnExitClicked(GameObject go)
        {
            // Passed to the confirm dialog as its show parameters.
            var showParams = new Dictionary<string, object>()
            {
                {
                    "text", "ui-exit_to_menu_text"
                },
                { 
                    "title", "ui-warning"
                }
            };

            var dialog = GameManager.DisplayManager.ShowDialogView("ConfirmDialogView", showParams) as UI.MainMenuUi.MainMenuDialogs.UiConfirmDialogView;
            // Only the confirm path is handled; if the player does not confirm, nothing here runs
            // and this menu stays open.
            dialog.OnConfirm += ExitFromGame;
        }

        void OnCloseClicked(GameObject go)
        {
            CurrentScreen.SwitchToPreviousScreenMode();
            Close();
        }

        void ExitFromGame()
        {
            // Saves before quitting so the current progress is written.
            GameManager.DataManager.MainGameLogic.SaveLoadManager.SaveGame(false);
            Application.Quit();
        }
    }
}
