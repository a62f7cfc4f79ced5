/*
 * Returns the player to the default position at most once per 120 seconds, first leaving a car or
 * boat, or otherwise switching the screen back to its previous mode. Initialize must run before
 * Respawn.
 */
using System;
using Controllers;
using Controllers.Characters.PlayerControllers;
using UnityEngine;


namespace Models.PlayerItems {
    public class PlayerRespawnController {
        /// <summary>
        /// Starts at DateTime's default minimum, so the first Respawn always clears the cooldown.
        /// </summary>
        private DateTime _lastRespawnTime;
        private PlayerViewController _player;

        public void Initialize() {
            _player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
        }

        public void Respawn() {
            TimeSpan timeSpan = DateTime.Now.Subtract(_lastRespawnTime);
            if (timeSpan.TotalSeconds > 120f)
            {
                _lastRespawnTime = DateTime.Now;

                if (_player.WorldInteractionController.CarViewController != null)
                {
                    _player.WorldInteractionController.ExitCar();
                }
                else if(_player.WorldInteractionController.SceneBoatViewController != null)
                {
                    _player.WorldInteractionController.ExitBoat();
                }
                else
                {
                    GameManager.Instance.DisplayManager.GetCurrentScreenView().SwitchToPreviousScreenMode();
                }
                _player.PlaceOnDefaultPosition();
            } else {
                // On a refused respawn the timer is not reset; the remaining wait is rounded up,
                // e.g. 30.2 seconds elapsed shows 90.
                string message = string.Format(Localization.Get("respawn_time_info"), Mathf.CeilToInt((float)(120f - timeSpan.TotalSeconds)));
                _player.PlayerUiController.ShowLogText(message);
                GameManager.Instance.DisplayManager.GetCurrentScreenView().SwitchToPreviousScreenMode();
            }
        }
    }
}
