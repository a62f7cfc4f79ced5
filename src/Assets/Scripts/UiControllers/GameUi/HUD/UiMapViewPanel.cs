/*
 * A player panel that shows the world map. OnShow switches the screen to the map mode, registers
 * the panel as an active view and asks the world controller to show the map; the close button
 * undoes these steps. OnInitialize hides the panel right after wiring the close button, so the
 * panel starts closed.
 */
using Controllers.World.GlobalWorldScripts;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiMapViewPanel : UiBasePlayerPanelView
    {
		public GameObject CloseButton;

		private GlobalWorldController _worldController;

        protected override void OnInitialize()
        {
            Player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            _worldController = GameManager.DataManager.MainGameLogic.GlobalWorldController;
            
			UIEventListener.Get(CloseButton.gameObject).onClick+=CloseButtonPressed;
			Hide();
        }

        protected override void OnShow()
        {
			Player.PlayerUiController.GameScreenView.SetScreenModeIfItsNotEqualsCurrent("HUD_Map");
			GameManager.DisplayManager.AddActiveView(this);
			_worldController.ShowMap();
		}

        protected override void OnHide()
        {
			GameManager.DisplayManager.RemoveActiveView(this);
		}

		private void CloseButtonPressed(GameObject go)
		{
			// Undoes OnShow in reverse order: the panel is hidden, then the map is hidden, then
			// the previous screen mode is restored.
			Hide();
			_worldController.HideMap();
			Player.PlayerUiController.GameScreenView.SwitchToPreviousScreenMode();
		}
	}
}
