/*
 * Flies a pooled arrow under physics until it hits something, then sticks, damages the hit object
 * and returns to the pool after a timeout. Initialize must run before LaunchArrow, because both it
 * and the physics callbacks use the cached components. In flight the arrow is pushed and re-aimed
 * every physics step. The first collision freezes it, may reparent it, applies the hit, and
 * shortens its remaining life.
 */
using Ai;
using Ai.SimpleNPC;
using Controllers.World.Base;
using Models;
using Models.Items;
using UnityEngine;

namespace Controllers
{
    public class ArrowController : MonoBehaviour, IPoolObject
    {
        public ItemBase BaseArrowItem { get; set; }

        private Transform _cachedTransform;
        private Rigidbody _cachedRigidbody;
        private Collider _cachedCollider;

        private Vector3 _direction;
        private bool _stopped;
        private bool _isFree;
        /// <summary>
        /// Lifetime left before returning to the pool: 15 s in flight, cut to 5 s once stuck.
        /// </summary>
        private float _backToPoolTimer = LIFE_FREE;

        private const float LIFE_FREE = 15f;
        private const float LIFE_DEFAULT = 5f;

        public bool IsFree
        {
            get { return _isFree; }
        }

        public void Initialize()
        {
            _cachedTransform = transform;
            _cachedRigidbody = GetComponent<Rigidbody>();
            _cachedCollider = GetComponent<Collider>();
        }

        public void SetRoot(Transform root)
        {
            transform.SetParent(root);
        }

        /// <summary>
        /// Launching clears the free flag, so an arrow taken from the pool stays idle until this
        /// runs.
        /// </summary>
        public void LaunchArrow(float speed, Vector3 direction)
        {
            _direction = direction.normalized;

            _cachedRigidbody.isKinematic = false;
            _cachedCollider.enabled = true;

            _cachedRigidbody.AddForce(_direction * 1000);

            UpdateRotation();
            _isFree = false;
            _stopped = false;
        }

        private void FixedUpdate()
        {
            if (_isFree)
            {
                return;
            }

            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the timer counts
            // physics time.
            var deltaTime = Time.deltaTime;
            _backToPoolTimer -= deltaTime;
            if (_backToPoolTimer <= 0)
            {
                PushToPull();
                return;
            }

            if (!_stopped)
            {
                _cachedRigidbody.AddForce(_direction * 100);

                UpdateRotation();
            }

        }

        /// <summary>
        /// Only the first contact counts. Disabling the collider and making the body kinematic
        /// stops further contacts and physics pushes.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            //check "active"
            if (_stopped)
                return;

            _stopped = true;

            _cachedRigidbody.isKinematic = true;
            _cachedCollider.enabled = false;

            // SetParent keeps the world scale, which can change localScale under a scaled parent;
            // OnObjectGetFromPull restores it.
            if (collision.gameObject.GetComponent<ArrowReparent>() != null)
                _cachedTransform.SetParent(collision.transform);

            _backToPoolTimer = LIFE_DEFAULT;//for remove priority if collided

            //check "collision"
            IHitable hitableObj =
                collision.gameObject.GetComponent<IHitable>();

            // Objects without IHitable can point to one through HitableReference.
            if (hitableObj == null)
            {
                HitableReference hitableReference = collision.gameObject.GetComponent<HitableReference>();
                if (hitableReference != null)
                {
                    hitableObj = hitableReference.HitableObject.GetComponent<IHitable>();
                }
            }

            if (hitableObj != null)
            {
                hitableObj.Hit(BaseArrowItem, 1);
            }
        }

        /// <summary>
        /// Marks the arrow idle so FixedUpdate stops pushing it and counting down.
        /// </summary>
        public void OnObjectPulled()
        {
            _isFree = true;
            _stopped = true;
        }

        /// <summary>
        /// Resets scale and lifetime for reuse but leaves the arrow idle until LaunchArrow.
        /// </summary>
        public void OnObjectGetFromPull()
        {
            _cachedTransform.localScale = Vector3.one;
            _backToPoolTimer = LIFE_FREE;
        }

        public Transform GetCachedTransform()
        {
            return _cachedTransform;
        }

        private void UpdateRotation()
        {
            _cachedTransform.LookAt(_cachedTransform.position + _direction);
        }

        private void PushToPull()
        {
            GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Push("bow_arrow", this);
        }
    }
}
