/*
 * Main menu screen that initializes its buttons panel with its own show parameters and starts the
 * main theme music. It shows or hides that panel for the "ShowMainMenuButtons" and
 * "HideMainMenuButtons" mode names; other mode names do nothing.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi
{
    public class UiMainMenuScreenView : UiBaseScreenView {

        public UiMainMenuButtonsPanel MenuButtonsPanel;

        protected override void OnInitialize() {
            MenuButtonsPanel.Initialize(ShowParams);
            SoundManager.Instance.PlayMusic("main_theme_music", 0f, 1f, true);
        }

        public override void SetScreenMode(string screenModeName) {
            if (screenModeName == "HideMainMenuButtons") {
                MenuButtonsPanel.Hide();
            } else if (screenModeName == "ShowMainMenuButtons") {
                MenuButtonsPanel.Show();
            }
        }

        public override void OnClose() {
        }
    }
}
