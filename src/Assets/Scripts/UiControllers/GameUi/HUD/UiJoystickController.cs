/*
 * Draws an on-screen virtual joystick that follows touch input from the player's input controller.
 * Init caches components, reads the player and the UI scale, and subscribes OnJoystickMove to
 * joystick position changes. From then on, each position event decides whether the joystick is
 * shown. The first touch places the joystick base under the finger, and later touches move the
 * thumb sprite relative to that base within a fixed radius.
 */
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.PlayerControls;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiJoystickController : MonoBehaviour
    {
        public Transform ThumbSpriteTransform;

        private Transform _cachedTransform;
        private GameObject _cachedGameObject;

        private PlayerMovementController _playerMovementController;
        private PlayerViewController _player;

        /// <summary>
        /// Scale from screen pixels to UI units, taken from the UI root.
        /// </summary>
        private float _pixelSizeAdj;
        /// <summary>
        /// Largest distance, in UI units, the thumb may sit from the base; the squared copy lets
        /// the clamp compare lengths without a square root.
        /// </summary>
        private float _maxThumbDelta;
        private float _maxThumbDeltaSqr;

        public void Init(GameManager gameManager)
        {
            _cachedTransform = transform;
            _cachedGameObject = gameObject;

            _player = gameManager.DataManager.MainGameLogic.LevelManager.Player;
            _playerMovementController = _player.PlayerMovementController;
            _player.InputController.OnJoystickPositionChangedEvent += OnJoystickMove;

            _pixelSizeAdj = gameManager.DisplayManager.UIRoot.pixelSizeAdjustment;
            _maxThumbDelta = 100;
            _maxThumbDeltaSqr = _maxThumbDelta*_maxThumbDelta;
        }

        //  Callbacks ----------------------------------------
        private void OnJoystickMove(Vector2? touchPosition)
        {
            // While the player is in a car, the joystick is kept hidden and input is ignored.
            if (_player.WorldInteractionController.CarViewController != null)
            {
                if (_cachedGameObject.activeSelf)
                {
                    _cachedGameObject.SetActive(false);
                }
                return;
            }

            // A null position means the touch ended; that case, or locked movement, hides the
            // joystick in the else branch.
            if (touchPosition != null && !_playerMovementController.Locked)
            {
                Vector2 newPosition = (Vector2) touchPosition;
                // Moves the origin to the screen centre and scales to UI units; on a 1920-wide
                // screen with adjustment 1, an x of 1160 becomes 200.
                newPosition.x = (newPosition.x - Screen.width/2f)*_pixelSizeAdj;
                newPosition.y = (newPosition.y - Screen.height/2f)*_pixelSizeAdj;
                // If the joystick is hidden, this is a new touch: the base jumps to the touch
                // point and the thumb restarts centred.
                if (!_cachedGameObject.activeSelf)
                {
                    _cachedTransform.localPosition = new Vector3(newPosition.x, newPosition.y, 0);
                    ThumbSpriteTransform.localPosition = Vector3.zero;
                    _cachedGameObject.SetActive(true);
                }
                else
                {
                    Vector3 newJoystickThumbTransform = ThumbSpriteTransform.localPosition;
                    newJoystickThumbTransform.x = newPosition.x - _cachedTransform.localPosition.x;
                    newJoystickThumbTransform.y = newPosition.y - _cachedTransform.localPosition.y;
                    // Offsets beyond the radius are scaled back onto it, so an offset of (120,
                    // 160), which has length 200, becomes (60, 80).
                    if (newJoystickThumbTransform.sqrMagnitude > _maxThumbDeltaSqr)
                    {
                        newJoystickThumbTransform = newJoystickThumbTransform.normalized*_maxThumbDelta;
                    }
                    ThumbSpriteTransform.localPosition = newJoystickThumbTransform;
                }
            }
            else
            {
                _cachedGameObject.SetActive(false);
            }
        }
    }
}
