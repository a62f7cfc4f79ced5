/*
 * Lets the player interrupt loading by clicking anywhere on the screen. The player can then
 * continue, start a new game after confirming, or reset graphics to the low preset and continue.
 * The choice buttons stay hidden until StopLoading returns true, and every choice hides them
 * again.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.GameSettings;
using Assets.Scripts.Network;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi.MainMenuDialogs
{
    public class UiMainLoadingPauseDialogView : UiBaseScreenView {
        public GameObject ButtonsRoot;
        public GameObject ContinueLoadingButton;
        public GameObject NewGameButton;
        public GameObject ResetSettingsButton;

        protected override void OnInitialize() {
            ButtonsRoot.SetActive(false);
            // These handlers are assigned rather than added, so each replaces any click handler
            // already attached to that object.
            UIEventListener.Get(Root).onClick = OnRootClicked;
            UIEventListener.Get(ContinueLoadingButton).onClick = OnContinueLoadingClicked;
            UIEventListener.Get(NewGameButton).onClick = OnStartNewGameClicked;
            UIEventListener.Get(ResetSettingsButton).onClick = OnResetSettingsClicked;
        }

        private void OnContinueLoadingClicked(GameObject go) {
            GameManager.DataManager.MainGameLogic.ContinueLoadingGame();
            ButtonsRoot.SetActive(false);
        }

        private void OnStartNewGameClicked(GameObject go) {
            // Besides the text and title keys, the confirm dialog is given a depth of 5002; the
            // new game starts only when the dialog fires OnConfirm.
            Dictionary<string,object> showParams = 
                new Dictionary<string, object> {
                    {"text", "ui-confirm_delete_progress"},
                    {"title", "ui-warning"},
                    {"depth", 5002}
                };
            UiConfirmDialogView confirmDialogView = 
                GameManager.DisplayManager.ShowDialogView("ConfirmDialogView", showParams) as UiConfirmDialogView;
            confirmDialogView.OnConfirm += StartNewGame;
        }

        private void OnResetSettingsClicked(GameObject go) {
            // Settings are saved before loading continues, so the low preset is already stored
            // when the load resumes.
            GameManager.DataManager.ResourcesManager.SettingsManager.CurrentPreset.GraphicsSettings.SetPreset(GraphicsPresets.Low);
            GameManager.DataManager.ResourcesManager.SettingsManager.SaveSettings();
            GameManager.DataManager.MainGameLogic.ContinueLoadingGame();
            ButtonsRoot.SetActive(false);
        }

        private void OnRootClicked(GameObject go) {
            // Loading is asked to stop on every root click, but the buttons appear only when
            // StopLoading returns true.
            bool stopCompletedMoreThanHalf = GameManager.DataManager.MainGameLogic.StopLoading();
            if(stopCompletedMoreThanHalf) {
                ButtonsRoot.SetActive(true);
            }
        }

        private void StartNewGame() {
            GameManager.DataManager.MainGameLogic.StartNewGame();
            ButtonsRoot.SetActive(false);
        }
    }
}
