/*
 * In-game pause menu dialog. On initialize it wires six buttons to handlers and switches the
 * screen to the "HUD_Empty" mode. Save, respawn and close restore the previous screen mode and
 * then close. The error-log button opens the errors panel and closes, and the options button opens
 * the options dialog on top. Exit asks for confirmation and, once confirmed, saves and quits the
 * application.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.MainMenuUi.MainMenuDialogs;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;


namespace Assets.Scripts.UI.GameUi.GameDialogs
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
            UIEventListener.Get(SaveButton).onClick += OnSaveClicked;    
            UIEventListener.Get(ErrorsButton).onClick += OnErrorLogButtonClicked;
            UIEventListener.Get(OptionsButton).onClick += OnOptionsClicked;
			UIEventListener.Get(RespawnButton).onClick += OnRespawnPlayerClicked;
            UIEventListener.Get(ExitButton).onClick += OnExitClicked;
            UIEventListener.Get(CloseWindowButton).onClick += OnCloseClicked;
            // Hides the HUD while the menu is open; the save, respawn and close handlers call
            // SwitchToPreviousScreenMode to undo this.
            CurrentScreen.SetScreenMode("HUD_Empty");
        }

		private void OnRespawnPlayerClicked(GameObject go)
		{
			// Respawns the current player through its movement controller before the HUD mode is
			// restored and the dialog closes.
			GameManager.DataManager.MainGameLogic.LevelManager.Player.
							  PlayerMovementController.RespawnController.Respawn();
			CurrentScreen.SwitchToPreviousScreenMode();
			Close();
		}

		private void OnErrorLogButtonClicked(GameObject go)
		{
			GameManager.DisplayManager.ShowDialogView("ErrorsLogPanel");
			Close();
		}

        private void OnSaveClicked(GameObject go)
        {
            SaveGame();
        }

        private void SaveGame()
        {
            GameManager.DataManager.MainGameLogic.SaveLoadManager.SaveGame();
            CurrentScreen.SwitchToPreviousScreenMode();
            Close();
        }

        private void OnOptionsClicked(GameObject go)
        {
            // This dialog is not closed, so it stays underneath the options dialog.
            GameManager.DisplayManager.ShowDialogView("MainMenuOptionsDialog");
        }

        private void OnExitClicked(GameObject go)
        {
            // These values are text keys that the confirm dialog uses as its body and title.
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                {"text", "ui-exit_to_menu_text"},
                {"title", "ui-warning"}
            };

            var confirmDialog = GameManager.DisplayManager.ShowDialogView("ConfirmDialogView", data) as
              UiConfirmDialogView;

            // Nothing else happens here; ExitFromGame runs only when the confirm dialog raises
            // OnConfirm.
            confirmDialog.OnConfirm += ExitFromGame;
        }
        private void OnCloseClicked(GameObject go)
        {
            CurrentScreen.SwitchToPreviousScreenMode();
            Close();
        }

        private void ExitFromGame()
        {
            // Saves first so the game state is written before Application.Quit ends the
            // application.
            GameManager.DataManager.MainGameLogic.SaveLoadManager.SaveGame();
            Application.Quit();
        }
    }
}
