/*
 * Moves an on-screen joystick to follow touch input from the player's InputController. The first
 * touch places the joystick base where the finger lands, and later touches move the thumb inside a
 * radius of 100. A missing touch, or locked movement, hides it. Init must run before any joystick
 * event, because the handler uses the player and transforms it caches.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers;
    using Controllers.Characters.PlayerControllers;
    using UnityEngine;

    public class UiJoystickController : MonoBehaviour
    {
        public Transform ThumbSpriteTransform;

        private Transform _cachedTransform;
        private GameObject _cachedGameObject;

        private PlayerMovementController _playerMovementController;
        private PlayerViewController _player;

        private float _pixelSizeAdj;
        private float _maxThumbDelta;
        private float _maxThumbDeltaSqr;

        public void Init(GameManager gameManager)
        {
            _cachedTransform = transform;
            _cachedGameObject = gameObject;
            _player = gameManager.DataManager.MainGameLogic.LevelManager.Player;
            _playerMovementController = _player.PlayerMovementController;
            _player.InputController.OnJoystickPositionChangedEvent += OnJoystickMove;
            // The UIRoot pixel adjustment converts screen pixels into UI units, so the radius of
            // 100 is measured in UI units.
            _pixelSizeAdj = gameManager.DisplayManager.UIRoot.pixelSizeAdjustment;
            _maxThumbDelta = 100;
            _maxThumbDeltaSqr = _maxThumbDelta*_maxThumbDelta;
        }

        /// <summary>
        /// Touch events are ignored while the player is in a car, and the joystick keeps whatever
        /// visibility it had.
        /// </summary>
        private void OnJoystickMove(Vector2? touchPosition)
        {
            if (_player.WorldInteractionController.CarController != null)
            {
                return;
            }
            if (touchPosition.HasValue && !_playerMovementController.Locked)
            {
                Vector2 stickPosition = touchPosition.Value;

                // Converts the touch into coordinates relative to the screen centre. For example,
                // on a 1920-wide screen a touch at x 1060 gives (1060 - 960) * adjustment.
                stickPosition.x = (stickPosition.x - (Screen.width / 2f))*_pixelSizeAdj;
                stickPosition.y = (stickPosition.y - (Screen.height / 2f))*_pixelSizeAdj;

                // An inactive joystick means a new touch, so the base is placed under the finger
                // with the thumb centred, and only then shown.
                if (!_cachedGameObject.activeSelf)
                {
                    _cachedTransform.localPosition = new Vector3(stickPosition.x,
                                                stickPosition.y, 0);
                    ThumbSpriteTransform.localPosition = Vector3.zero;
                    _cachedGameObject.SetActive(true);
                }
                else
                {
                   
                    Vector3 thumbPosition = ThumbSpriteTransform.localPosition;
                    thumbPosition.x = stickPosition.x - _cachedTransform.localPosition.x;
                    thumbPosition.y = stickPosition.y - _cachedTransform.localPosition.y;
                    // Clamps the thumb to the radius by comparing squared lengths. An offset of
                    // (120, 160) has a squared length of 40000, which exceeds 10000, so it becomes
                    // (0.6, 0.8) * 100 = (60, 80).
                    if (thumbPosition.sqrMagnitude > _maxThumbDeltaSqr)
                    {
                        thumbPosition = thumbPosition.normalized*_maxThumbDelta;
                    }
                    ThumbSpriteTransform.localPosition = thumbPosition;
                        
                }
            }
            else
            {
                _cachedGameObject.SetActive(false);
            }
        }
    }
}
