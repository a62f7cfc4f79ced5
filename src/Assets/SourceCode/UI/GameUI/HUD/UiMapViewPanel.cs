/*
 * Full-screen map panel. Showing it switches the HUD into "HUD_Map" mode, locks player movement
 * and displays the world map. The close button reverses those steps: it hides the panel and the
 * map, restores the previous screen mode and unlocks movement.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers.Characters.PlayerControllers;
    using Controllers.World;
    using UiBaseControllers;
    using UnityEngine;

    public class UiMapViewPanel : UiBasePlayerPanelView
    {
        public GameObject CloseButton;

        private GlobalWorldController _worldController;

        #region Overrides

        protected override void OnInitialize()
        {
            Player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            _worldController = GameManager.DataManager.MainGameLogic.GlobalWorldController;
            UIEventListener.Get(CloseButton.gameObject).onClick += CloseButtonPressed;
            Hide();
        }

        protected override void OnShow()
        {
            // The switch happens only if "HUD_Map" is not already the current mode, so
            // SwitchToPreviousScreenMode on close returns to the mode that was active before the
            // map.
            Player.PlayerUiController.GameScreenView.SetScreenModeIfItsNotEqualsCurrent("HUD_Map");
            Player.PlayerMovementController.Locked = true;
            _worldController.ShowMap();
        }

        private void CloseButtonPressed(GameObject go)
        {
            Hide();
            _worldController.HideMap();
            Player.PlayerUiController.GameScreenView.SwitchToPreviousScreenMode();
            Player.LockMovement(false);
        }
        #endregion

    }
}
