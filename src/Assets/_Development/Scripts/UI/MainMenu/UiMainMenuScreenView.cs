/*
 * Runs the main menu screen. It initializes the buttons panel with the screen's show parameters
 * and starts the main theme music. When a screen mode is set by name it shows or hides that panel,
 * ignores any other name and does nothing on close.
 */
namespace UI.MainMenuUi
{
    using Controllers;
    using UI.UiBaseControllers;

    public class UiMainMenuScreenView : UiBaseScreenView
    {
        public UiMainMenuButtonsPanel MenuButtonsPanel;

        protected override void OnInitialize()
        {
            MenuButtonsPanel.Initialize(ShowParams);

            SoundManager.Instance.PlayMusic("main_theme_music");
        }

        public override void SetScreenMode(string screenModeName)
        {
            if (screenModeName == "HideMainMenuButtons")
            {
                MenuButtonsPanel.Hide();
            }
            else if (screenModeName == "ShowMainMenuButtons")
            {
                MenuButtonsPanel.Show();
            }
        }

        public override void OnClose()
        {

        }
    }
}
