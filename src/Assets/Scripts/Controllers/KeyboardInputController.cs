/*
 * Turns keyboard state into player actions each time ProcessInput is called. W, A, S and D build a
 * movement vector that is handed to the movement controller, and LeftShift with W switches on run
 * mode and a higher speed. I, E and Q are forwarded to the input binder as button events with a
 * null argument.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;
using UnityEngine.UI;

namespace Controllers
{
    public class KeyboardInputController : MonoBehaviour
    {
        /// <summary>
        /// Both components are rewritten on every call, so no key state carries over between
        /// frames.
        /// </summary>
        private Vector2 _leftFingerInput;

        public KeyboardInputController()
        {

        }

        public void ProcessInput(PlayerViewController player)
        {
            // W wins over S when both are held, and running is only possible while moving forward
            // with W.
            if (Input.GetKey(KeyCode.W))
            {
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    player.PlayerMovementController.RunMode = true;
                    player.PlayerMovementController.Speed = 8;
                    _leftFingerInput.y = 1;
                }
                else
                {
                    player.PlayerMovementController.RunMode = false;
                    player.PlayerMovementController.Speed = 4;
                    _leftFingerInput.y = 1;
                }
            }
            else if (Input.GetKey(KeyCode.S))
            {
                _leftFingerInput.y = -1;
                player.PlayerMovementController.RunMode = false;
                player.PlayerMovementController.Speed = 4;
            }
            else
            {
                _leftFingerInput.y = 0;
                player.PlayerMovementController.RunMode = false;
                player.PlayerMovementController.Speed = 4;
            }

            // A wins over D, so holding both gives -1, not 0; W with D yields (1, 1), which is
            // passed on as is.
            if (Input.GetKey(KeyCode.A))
            {
                _leftFingerInput.x = -1;
            }
            else if (Input.GetKey(KeyCode.D))
            {
                _leftFingerInput.x = 1;
            }
            else
            {
                _leftFingerInput.x = 0;
            }

            player.PlayerMovementController.OnPlayerMove(_leftFingerInput);

            if (Input.GetKeyDown(KeyCode.I))
            {
                player.InputController.InputPlayerBinder.InventoryButtonClicked(null);
            }
            // E sends true on the frame it goes down and false on the frame it comes up, so the
            // binder sees the whole hold.
            if (Input.GetKeyDown(KeyCode.E))
            {
                player.InputController.InputPlayerBinder.UseButtonPressed(null, true);
            }
            if (Input.GetKeyUp(KeyCode.E))
            {
                player.InputController.InputPlayerBinder.UseButtonPressed(null, false);
            }
            if (Input.GetKeyDown(KeyCode.Q))
            {
                player.InputController.InputPlayerBinder.AttackButtonPressed(null, true);
            }
        }
    }
}
