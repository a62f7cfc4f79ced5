/*
 * Launch sets the direction, the speed and a ten-second timer; each frame Update then moves the
 * rocket, or makes it explode on a hit or when the timer runs out. After the explosion the same
 * timer counts the pause before the rocket is pushed back to the object pool. Initialize has to
 * run before Launch, because Launch and Update use the cached transform and the explosive
 * component.
 */
using Controllers.Explosive;
using Models;
using Models.Items;
using UnityEngine;

namespace Controllers.WeaponControllers
{
    // A rocket or grenade shot by the rocket / grenade launcher: flies along the shot direction,
    // explodes on the first thing on its way (or at the end of its life) and goes back to the object pool.
    public class RocketController : MonoBehaviour, IPoolObject
    {
        public ItemBase BaseItemRocket { get; set; }

        public bool IsFree
        {
            get { return _isFree; }
        }

        private Transform _cachedTransform;
        private ExplosiveObject _explosiveObject;

        private Vector3 _direction;
        private float _speed;
        private bool _exploded;
        /// <summary>
        /// While free, Update does nothing; Launch clears the flag and OnObjectPulled sets it
        /// again.
        /// </summary>
        private bool _isFree = true;
        /// <summary>
        /// One timer does two jobs: it counts the flight time before the explosion, then the time
        /// after it.
        /// </summary>
        private float _timer;

        private const float LIFE_TIME = 10f;
        // the explosion deals its delayed damage (up to 1 s) before the rocket is hidden in the pool
        private const float AFTER_EXPLOSION_TIME = 1.5f;

        public void Initialize()
        {
            _cachedTransform = transform;
            _explosiveObject = GetComponent<ExplosiveObject>();
            if (_explosiveObject == null)
            {
                // A rocket prefab without an explosive component gets one here, so Explode always
                // has one to call.
                _explosiveObject = gameObject.AddComponent<ExplosiveObject>();
            }
        }

        public void SetRoot(Transform root)
        {
            transform.SetParent(root);
        }

        public void Launch(float speed, Vector3 direction)
        {
            // The direction is normalized so that a step covers exactly speed × deltaTime world
            // units.
            _direction = direction.normalized;
            _speed = speed;
            _timer = LIFE_TIME;
            _exploded = false;
            _isFree = false;

            _cachedTransform.LookAt(_cachedTransform.position + _direction);
        }

        private void Update()
        {
            if (_isFree)
            {
                return;
            }

            var deltaTime = Time.deltaTime;
            _timer -= deltaTime;

            if (_exploded)
            {
                if (_timer <= 0)
                {
                    PushToPool();
                }
                return;
            }

            if (_timer <= 0)
            {
                Explode();
                return;
            }

            var step = _speed * deltaTime;
            RaycastHit hit;
            // The ray is only as long as this frame's step: at speed 50 and deltaTime 0.02 it
            // checks 1 unit ahead, so the rocket stops on the hit point instead of passing
            // through.
            if (Physics.Raycast(new Ray(_cachedTransform.position, _direction), out hit, step))
            {
                _cachedTransform.position = hit.point;
                Explode();
                return;
            }

            _cachedTransform.position += _direction * step;
        }

        private void Explode()
        {
            _exploded = true;
            _timer = AFTER_EXPLOSION_TIME;

            _explosiveObject.Explode(BaseItemRocket);
            SoundManager.Instance.PlayGameFx(BaseItemRocket.Weapon.ExplosiveProperties.ExplosionSound);
        }

        public void OnObjectPulled()
        {
            _isFree = true;
        }

        public void OnObjectGetFromPull()
        {
            _cachedTransform.localScale = Vector3.one;
        }

        public Transform GetCachedTransform()
        {
            return _cachedTransform;
        }

        private void PushToPool()
        {
            // The pool key is the item's first name followed by "ammo_pool"; a first name "rocket"
            // gives "rocketammo_pool".
            GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Push(BaseItemRocket.Names[0] + "ammo_pool", this);
        }
    }
}
