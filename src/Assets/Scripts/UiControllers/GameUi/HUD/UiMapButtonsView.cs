/*
 * Shows one of two map buttons depending on whether the player is in a boat. Clicks on both
 * buttons are routed to the same map handler on the player's input binder.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiMapButtonsView : UiBaseWidget
    {
        public GameObject MainMapButton;
        public GameObject InBoatMapButton;

        private PlayerViewController _player;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            _player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            UIEventListener.Get(MainMapButton).onClick += _player.InputController.InputPlayerBinder.MapButtonClicked;
            UIEventListener.Get(InBoatMapButton).onClick += _player.InputController.InputPlayerBinder.MapButtonClicked;
        }

        /// <summary>
        /// Exactly one button is active: true shows the boat button, false shows the main one.
        /// </summary>
        public void SetMode(bool inBoatMode)
        {
            MainMapButton.SetActive(!inBoatMode);
            InBoatMapButton.SetActive(inBoatMode);
        }
    }
}
