/*
 * Keeps this object at a fixed distance from the player, on the far side along the sun's forward
 * direction, and moves it every frame. Initialize must run first; before that, or when there is no
 * player, Update does nothing.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Controllers.World
{
    public class RealSunPlaceController : MonoBehaviour
    {
        public Transform SunTransform;
        public Transform MoonTransform;

        private GameManager _gameManager;
        private Transform _playerTransform;
        private Transform _cachedTransform;
        private Vector3 _vecToInverse;
        private bool _initialized = false;

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            _playerTransform = _gameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform;
            _cachedTransform = transform;
            _initialized = true;
        }

        private void Update()
        {
            if (!_initialized || _playerTransform == null)
            {
                return;
            }

            // 1e+4f places the object 10,000 units back along the sun's forward axis from the
            // player.
            _cachedTransform.position = _playerTransform.position - SunTransform.forward*1e+4f;
        }
    }
}
