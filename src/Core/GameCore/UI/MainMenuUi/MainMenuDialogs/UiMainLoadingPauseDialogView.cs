/*
 * Screen shown during loading that lets the player interrupt it. Clicking the root calls
 * MainGameLogic.StopLoading, and the buttons appear only if that call returns true. The buttons
 * continue loading, start a new game, or reset graphics to Low and then continue. Each action
 * hides the buttons again, and a new game starts only after the player confirms in a dialog.
 */
using Controllers;
using Models.GameSettings;
using UI.UiBaseControllers;
using UnityEngine;
using System.Collections.Generic;

namespace UI.MainMenuUi.MainMenuDialogs
{
    public class UiMainLoadingPauseDialogView : UiBaseScreenView
    {
        public GameObject ButtonsRoot;
        public GameObject ContinueLoadingButton;
        public GameObject NewGameButton;
        public GameObject ResetSettingsButton;

        protected override void OnInitialize()
        {
            // The buttons stay hidden until a root click has stopped loading.
            ButtonsRoot.SetActive(false);
            UIEventListener.Get(Root).onClick = OnRootClicked;
            UIEventListener.Get(ContinueLoadingButton).onClick = OnContinueLoadingClicked;
            UIEventListener.Get(NewGameButton).onClick = OnStartNewGameClicked;
            UIEventListener.Get(ResetSettingsButton).onClick = OnResetSettingsClicked;
        }

        private void OnContinueLoadingClicked(GameObject go)
        {
            GameManager.DataManager.MainGameLogic.ContinueLoadingGame();
            ButtonsRoot.SetActive(false);
        }

        private void OnStartNewGameClicked(GameObject go)
        {

			var dialogViewModel = new Dictionary<string, object>
			{
				{"text", "ui-confirm_delete_progress"},
				{"title", "ui-warning"},
				{"depth", 5002 }
			};
			// The returned view is cast to UiConfirmDialogView so that StartNewGame runs only when
			// Yes is pressed.
			var myNewPanel = GameManager.DisplayManager.ShowDialogView("ConfirmDialogView", dialogViewModel);
			(myNewPanel as UiConfirmDialogView).OnConfirm += StartNewGame;
		}

        private void OnResetSettingsClicked(GameObject go)
        {
            // Sets the Low preset and saves it before loading resumes.
            GameManager.DataManager.ResourcesManager.SettingsManager.CurrentPreset.GraphicsSettings.SetPreset(GraphicsPresets.Low);
            GameManager.DataManager.ResourcesManager.SettingsManager.SaveSettings();
            GameManager.DataManager.MainGameLogic.ContinueLoadingGame();
            ButtonsRoot.SetActive(false);
        }

        private void OnRootClicked(GameObject go)
        {
            if (GameManager.DataManager.MainGameLogic.StopLoading())
            {
                ButtonsRoot.SetActive(true);
            }
        }

        private void StartNewGame()
        {
            GameManager.DataManager.MainGameLogic.StartNewGame();
            ButtonsRoot.SetActive(false);
        }
    }
}
