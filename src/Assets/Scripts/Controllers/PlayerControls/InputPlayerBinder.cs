/*
 * Every handler looks up the current player through the GameManager on each call instead of
 * keeping it, then passes the press to the player's movement, equipment, world-interaction or UI
 * objects. Attack, stop-use and auto-aim go through command objects that are built on first use
 * and reused afterwards. Most player actions are ignored while the movement controller is Locked.
 * Apart from the Player property itself, the handlers expect a loaded level with a player, since
 * they use Player directly.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.PlayerControls.InputCommands;
using UI.GameUi;
using UnityEngine;

namespace Controllers.PlayerControls
{
    // Binds the buttons of the game screen to the player: each handler passes the press on to the player's controllers.
    public class InputPlayerBinder
    {
        // above the pull of gravity (added to the fall each frame), so that the player leaves the ground
        private const float JUMP_SPEED = 15f;

        /// <summary>
        /// Each command is built once from GameManager.Instance and kept for later presses.
        /// </summary>
        private AttackCommand _attackCommand;
        private StopUseCommand _stopUseCommand;
        private AutoAimCommand _autoAimCommand;

        /// <summary>
        /// Null when there is no MainGameLogic or no LevelManager, or when the LevelManager has no
        /// player.
        /// </summary>
        public PlayerViewController Player
        {
            get
            {
                var mainGameLogic = GameManager.Instance.DataManager.MainGameLogic;
                return mainGameLogic == null || mainGameLogic.LevelManager == null ? null : mainGameLogic.LevelManager.Player;
            }
        }

        private GamePlayScreenView GameScreenView
        {
            get { return Player.PlayerUiController.GameScreenView; }
        }

        // Player actions -------------------------------------

        public void AttackButtonPressed(GameObject go, bool pressed)
        {
            // A press runs the attack command and a release tells the equipment controller the
            // attack stopped, so one hold of the button gives two calls.
            if (pressed)
            {
                if (_attackCommand == null)
                {
                    _attackCommand = new AttackCommand(GameManager.Instance);
                }

                _attackCommand.Run();
            }
            else
            {
                Player.PlayerEquipmentController.AttackStopped();
            }
        }

        public void UseButtonPressed(GameObject go, bool pressed)
        {
            // Locked blocks both the press and the release, so a release while locked does not run
            // the stop-use command.
            if (Player.PlayerMovementController.Locked)
            {
                return;
            }

            if (pressed)
            {
                // A press only marks the use button as held; the release goes through
                // StopUseCommand.
                Player.WorldInteractionController.ChangeUseButtonState(true);
            }
            else
            {
                if (_stopUseCommand == null)
                {
                    _stopUseCommand = new StopUseCommand(GameManager.Instance);
                }

                _stopUseCommand.Run();
            }
        }

        public void ReloadButtonClicked(GameObject go)
        {
            if (!Player.PlayerMovementController.Locked)
            {
                Player.PlayerEquipmentController.ReloadClicked();
            }
        }

        public void AimButtonClicked(GameObject go)
        {
            if (!Player.PlayerMovementController.Locked)
            {
                Player.PlayerEquipmentController.ManualAimChanged();
            }
        }

        public void AutoAimButtonClicked(GameObject go)
        {
            // Like attack, auto-aim runs whatever the Locked state is.
            if (_autoAimCommand == null)
            {
                _autoAimCommand = new AutoAimCommand(GameManager.Instance);
            }

            _autoAimCommand.Run();
        }

        public void JumpButtonClicked(GameObject go)
        {
            // No jump while locked or while Jump is already set, so a second press in mid-air does
            // nothing.
            if (!Player.PlayerMovementController.Locked && !Player.PlayerMovementController.Jump)
            {
                Player.PlayerMovementController.OnPlayerJump(JUMP_SPEED);
            }
        }

        public void GetItemFromGroundClicked(GameObject go)
        {
            if (!Player.PlayerMovementController.Locked)
            {
                Player.WorldInteractionController.GetItemFromGroundButtonClicked();
            }
        }

        // Screens --------------------------------------------

        public void InventoryButtonClicked(GameObject go)
        {
            // The inventory and craft panels close each other before showing.
            GameScreenView.CloseCraftPanelIfShowing();
            GameScreenView.PlayerInventoryInteractionPanel.ShowWithInbox();
        }

        public void EquipmentButtonClicked(GameObject go)
        {
            GameScreenView.CloseCraftPanelIfShowing();
            // The equipment view is the inventory panel opened with custom_panel set to
            // EquipmentPanel.
            GameScreenView.PlayerInventoryInteractionPanel.ShowWithParams(new Dictionary<string, object>
            {
                {"custom_panel", "EquipmentPanel"}
            });
        }

        public void CraftButtonClicked(GameObject go)
        {
            GameScreenView.ClosePlayerInventoryIfShowing();
            // Shown only when hidden, so repeated clicks do not show it again.
            if (!GameScreenView.CraftPanel.IsShowing)
            {
                GameScreenView.CraftPanel.Show();
            }
        }

        /// <summary>
        /// The parameter defaults to null so that the map can also be opened from code.
        /// </summary>
        public void MapButtonClicked(GameObject go = null)
        {
            if (!GameScreenView.MapPanel.IsShowing)
            {
                GameScreenView.MapPanel.Show();
            }
        }

        public void ShopButtonClicked(GameObject go)
        {
            // The shop is opened by panel name through the display manager, not through the game
            // screen.
            GameManager.Instance.DisplayManager.ShowPanelView("IngameShopPanel", null, false);
        }

        // Car ------------------------------------------------

        public void LeftRotateCarClicked(GameObject go, bool pressed)
        {
            // A press sets steering to -1 and a release sets it to 0; left and right write the
            // same field, so releasing one while the other is held sets steering to 0.
            Player.WorldInteractionController.CarViewController.DrivingControls.SteeringModifier = pressed ? -1f : 0f;
        }

        public void RightRotateCarClicked(GameObject go, bool pressed)
        {
            Player.WorldInteractionController.CarViewController.DrivingControls.SteeringModifier = pressed ? 1f : 0f;
        }

        public void MoveForwardCarClicked(GameObject go, bool pressed)
        {
            // Forward and back share AccelModifier the same way: 1 or -1 while pressed, 0 on
            // release.
            Player.WorldInteractionController.CarViewController.DrivingControls.AccelModifier = pressed ? 1f : 0f;
        }

        public void MoveBackCarClicked(GameObject go, bool pressed)
        {
            Player.WorldInteractionController.CarViewController.DrivingControls.AccelModifier = pressed ? -1f : 0f;
        }

        public void LeaveCarClicked(GameObject go)
        {
            Player.WorldInteractionController.ExitCar();
        }

        public void CarLightClicked(GameObject go)
        {
            Player.WorldInteractionController.CarViewController.SwitchHeadlight();
        }

        // Boat -----------------------------------------------

        public void ExitBoatClicked(GameObject go)
        {
            Player.WorldInteractionController.ExitBoat();
        }

        public void RotateToNormalBoatClicked(GameObject go)
        {
            Player.WorldInteractionController.SceneBoatViewController.RotateToNormalPosition();
        }

        /// <summary>
        /// The boat takes analog values instead of pressed states: the left control sets
        /// acceleration and the right control sets steering.
        /// </summary>
        public void LeftAccelerationChanged(float value)
        {
            Player.WorldInteractionController.SceneBoatViewController.AccelModifier = value;
        }

        public void RightAccelerationChanged(float value)
        {
            Player.WorldInteractionController.SceneBoatViewController.SteeringModifier = value;
        }
    }
}
