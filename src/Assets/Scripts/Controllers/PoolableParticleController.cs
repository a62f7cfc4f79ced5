/*
 * Play restarts every child ParticleSystem found by Initialize and starts a two-second countdown
 * in Update; when it runs out, the object pushes itself back to the pool under its key. Initialize
 * has to run before Play, because the systems array is filled there.
 */
using UnityEngine;

namespace Controllers
{
    // A particle effect kept in the object pool: played where it is needed, it goes back to the pool
    // under its prefab name when its time is over.
    public class PoolableParticleController : MonoBehaviour, IPoolObject
    {
        /// <summary>
        /// Seconds before the return to the pool, whatever the particles' own duration.
        /// </summary>
        private const float PLAY_TIME = 2f;

        private string _poolKey;
        private ObjectPoolController _poolController;
        private Transform _cachedTransform;
        private ParticleSystem[] _particleSystems;
        private float _timeLeft;
        private bool _playing;

        public void Initialize(string poolKey, ObjectPoolController poolController = null)
        {
            _poolKey = poolKey;
            _poolController = poolController;
            _cachedTransform = transform;
            _particleSystems = GetComponentsInChildren<ParticleSystem>();
        }

        public void Play()
        {
            foreach (var particle in _particleSystems)
            {
                // Clearing before playing keeps particles left from the last use from showing at
                // the new place.
                particle.Clear();
                particle.Play();
            }

            _timeLeft = PLAY_TIME;
            _playing = true;
        }

        private void Update()
        {
            if (!_playing)
            {
                return;
            }

            _timeLeft -= Time.deltaTime;
            if (_timeLeft <= 0)
            {
                // The flag is cleared before the push so that Update pushes only once per Play.
                _playing = false;
                PushToPool();
            }
        }

        private void PushToPool()
        {
            // Without a pool given to Initialize, the pool of the current level's LevelManager is
            // used.
            var poolController = _poolController != null
                ? _poolController
                : GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController;
            poolController.Push(_poolKey, this);
        }

        public void OnObjectPulled()
        {
            foreach (var particle in _particleSystems)
            {
                particle.Stop();
            }
        }

        public void OnObjectGetFromPull()
        {
        }

        public Transform GetCachedTransform()
        {
            return _cachedTransform;
        }
    }
}
