/*
 * After Initialize, keeps this object 10000 units from the player, on the side opposite the sun's
 * forward direction, every frame.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.World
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
            this._gameManager = gameManager;
            this._playerTransform = _gameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform;
            this._cachedTransform = this.transform;
            this._initialized = true;
        }
        
        private void Update()
        {
            if (!_initialized)
            {
                return;
            }
            // Example: a sun facing straight down, with forward (0,-1,0), places this object 10000
            // units directly above the player.
            this._cachedTransform.position = this._playerTransform.position + SunTransform.forward * (-1) * 10000;
        }
    }
}
