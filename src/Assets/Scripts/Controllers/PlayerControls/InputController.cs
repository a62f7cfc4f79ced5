/*
 * Turns raw touches into movement and camera-turn calls on the current player each frame,
 * following at most one joystick finger and one rotation finger by their finger ids. ManualUpdate
 * does nothing while there is no player. Otherwise ProcessTouches runs first, and off mobile
 * platforms a KeyboardInputController, added once to the player's object, reads the keyboard.
 * OnJoystickPositionChangedEvent reports the joystick finger's screen position, or null in any
 * frame with no joystick finger down.
 */
using System;
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Controllers.PlayerControls
{
    // Reads the player's input each frame: the touch joystick on the left half of the screen moves the player,
    // a touch on the right half turns the camera, the keyboard is read on desktop. The buttons of the HUD call
    // the InputPlayerBinder.
    public class InputController
    {
        /// <summary>
        /// Pixels of finger travel from the start point that give full deflection: 50 px to the
        /// right gives (0.5, 0), and 250 px is clamped to length 1.
        /// </summary>
        private const float JOYSTICK_RADIUS = 100f;

        /// <summary>
        /// -1 means no finger owns the joystick; _rotationFingerId uses the same rule.
        /// </summary>
        private int _joystickFingerId = -1;
        private Vector2 _joystickStartPosition;
        private int _rotationFingerId = -1;
        private Vector2 _rotationLastPosition;
        private KeyboardInputController _keyboardInputController;

        public Action<Vector2?> OnJoystickPositionChangedEvent;

        public InputController()
        {
            InputPlayerBinder = new InputPlayerBinder();
        }

        public InputPlayerBinder InputPlayerBinder { get; private set; }

        public void ManualUpdate(float deltaTime)
        {
            PlayerViewController player = InputPlayerBinder.Player;
            if (player == null)
            {
                return;
            }

            ProcessTouches(player);

            if (!Application.isMobilePlatform)
            {
                if (_keyboardInputController == null)
                {
                    // Created on the first desktop update and reused in later frames.
                    _keyboardInputController = player.gameObject.AddComponent<KeyboardInputController>();
                }

                _keyboardInputController.ProcessInput(player);
            }
        }

        private void ProcessTouches(PlayerViewController player)
        {
            bool joystickTouched = false;
            bool rotationTouched = false;

            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    // A new touch claims the joystick only if it starts on the left half and the
                    // joystick is free, and claims rotation only if it starts on the right half
                    // and rotation is free; any other touch is ignored.
                    if (touch.position.x < Screen.width / 2f && _joystickFingerId < 0)
                    {
                        _joystickFingerId = touch.fingerId;
                        _joystickStartPosition = touch.position;
                    }
                    else if (touch.position.x >= Screen.width / 2f && _rotationFingerId < 0)
                    {
                        _rotationFingerId = touch.fingerId;
                        _rotationLastPosition = touch.position;
                    }
                }

                // An ended touch still matches its id below, which frees its slot and, for the
                // joystick, sends a zero move.
                bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;

                if (touch.fingerId == _joystickFingerId)
                {
                    if (ended)
                    {
                        _joystickFingerId = -1;
                        player.PlayerMovementController.OnPlayerMove(Vector2.zero);
                        // Skipping on means joystickTouched stays false, so the null position is
                        // sent after the loop.
                        continue;
                    }

                    joystickTouched = true;
                    Vector2 direction = (touch.position - _joystickStartPosition) / JOYSTICK_RADIUS;
                    player.PlayerMovementController.OnPlayerMove(Vector2.ClampMagnitude(direction, 1f));
                    if (OnJoystickPositionChangedEvent != null)
                    {
                        OnJoystickPositionChangedEvent(touch.position);
                    }
                }
                else if (touch.fingerId == _rotationFingerId)
                {
                    if (ended)
                    {
                        _rotationFingerId = -1;
                        continue;
                    }

                    rotationTouched = true;
                    // The rotation is the change since the last frame's position, not since the
                    // touch began.
                    player.PlayerMovementController.OnRotation(touch.position - _rotationLastPosition);
                    _rotationLastPosition = touch.position;
                }
            }

            // Sent in every frame with no joystick finger down, not only on the frame of release.
            if (!joystickTouched && OnJoystickPositionChangedEvent != null)
            {
                OnJoystickPositionChangedEvent(null);
            }

            // The movement controller gets a zero turn in every frame in which no finger is
            // rotating.
            if (!rotationTouched)
            {
                player.PlayerMovementController.OnRotation(Vector2.zero);
            }
        }
    }
}
