/*
 * Controls one pooled fish that swims in straight lines between random points inside its
 * SpawnZone. Each step comes from ManualUpdate, which an outside caller drives with a frame delta.
 * Call Initialize before SetPosition, because Initialize caches the transform that StartMoving
 * reads, and set SpawnZone first as well. MoveToRod sends the fish to a point under the rod and
 * reports a bite to the player's equipped rod when it arrives. DoFlip throws the fish upward until
 * it falls back under the water. Hits lower its health, and at death it turns into a world item.
 * OnCaught also ends all movement.
 */
using Controllers.World.Base;
using Controllers.World.Spawn;
using Models;
using Models.Interactive.Interfaces;
using Models.PlayerItems.ItemControllers;
using UnityEngine;

namespace Controllers.World.Underwater
{
    public class FishController : MonoBehaviour, IHitable, IPoolObject
    {
        public bool IsDead { get; set; }
        public FishSpawnZone SpawnZone { get; set; }
        public FishSpawnPlacer CurrentSpawnPlacer { get; set; }
        public Transform CachedTransform { get; private set; }
        
        private Controllers.Characters.PlayerControllers.PlayerViewController _pvc;
        private bool _isBusy;

        private MoveAction _currentAction;
        private Vector3 _targetPoint;
        private Vector3 _startPoint;
        private Vector3 _travelDirection;
        private float _travelTime;
        private float _travelTimeFull;
        private float _travelSpeed;
        private float _interPoint;

        private Vector3 _flipDirection;

        private float _currentHp;
        private float _maxHp;
        
        public void Initialize(GameManager gameManager)
        {
            _pvc = gameManager.DataManager.MainGameLogic.LevelManager.Player;
            CachedTransform = transform;
            GetComponent<Animation>().Play();
            _interPoint = 1f; //To make sure that ManualUpdate thinks all is done!
            _travelSpeed = 1.5f;
            // Health starts full at 8 points.
            _currentHp = _maxHp= 8f;
        }

        public void RestoreState(float health)
        {
            _currentHp = health;
        }

        public bool IsFarFromPlayer()
        {
            // 900 is 30 squared, so this is true beyond 30 units; comparing squared lengths avoids
            // a square root.
            return ((_pvc.CachedTransform.position - CachedTransform.position).sqrMagnitude) > 900f;
        }

        public void Hit(Models.Items.ItemBase weapon, float damageCoeff, Vector3? hitPos = null)
        {
            // With a 5-damage weapon and a coefficient of 1, health goes 8 to 3 and then to -2, so
            // death comes on the second hit. Health of exactly 0 is not yet death.
            _currentHp -= weapon.BaseProperties.DamagePoints * damageCoeff;
            // The IsDead check keeps OnDeath from running twice and adding a second WorldItem.
            if (_currentHp < 0f      &&     !IsDead)
            {
                OnDeath();
            }
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Meat;
        }

        public float GetCurrentHp()
        {
            return _currentHp;
        }

        public void SetCurrentHp(float hp)
        {
            _currentHp = hp;
        }

        public void SetMaxHp(float newHp)
        {
            _maxHp = newHp;
        }

        public float GetMaxHp()
        {
            return _maxHp;
        }

        public bool NeedShowDamage()
        {
            return true;
        }

        public Models.TemplateBase GetTemplate()
        {
            return null;
        }

        public void ManualUpdate(float delta)
        {
            // The fish stays still until SetPosition marks it busy. It also stays still once it is
            // dead, whether it was killed or caught.
            if (!_isBusy || IsDead)
            {
                return;
            }

            // The velocity starts at 8 up and loses 7 per second, so the fish rises for about 1.14
            // s to roughly 4.6 units. It finishes only while falling and at least 0.5 below
            // WaterLevel.
            if (_currentAction == MoveAction.Flip)
            {
                CachedTransform.position += _flipDirection * delta;
                _flipDirection -= Vector3.up * delta * 7f;
                if (_flipDirection.y < 0)
                {
                    if (CachedTransform.position.y <= SpawnZone.WaterLevel - 0.5f)
                    {
                        OnActionFinish();
                    }
                }

                return;
            }
            
            if (_interPoint >= 1f)
            {
                OnActionFinish();
            }
            else
            {
                _travelTime += delta;
                // On the last frame the ratio can pass 1. Vector3.Lerp clamps it, so the fish
                // lands exactly on the target, and the next call finishes the trip.
                _interPoint = _travelTime / _travelTimeFull;
                CachedTransform.position = Vector3.Lerp(_startPoint, _targetPoint, _interPoint);
            }
        }

        /// <summary>
        /// This is the pool entry point. Being busy turns on ManualUpdate, and the fish sets off at
        /// once toward a random point in its zone.
        /// </summary>
        public void SetPosition(Vector3 fishPos)
        {
            _isBusy = true;
            transform.position = fishPos;
            StartMoving(SpawnZone.GetPointInside());
        }

        public void OnObjectPulled()
        {
            // Clearing busy freezes ManualUpdate until the fish is placed again.
            _isBusy = false;
            CurrentSpawnPlacer = null;
        }

        public void OnObjectGetFromPull()
        {
        }

        public Transform GetCachedTransform()
        {
            return CachedTransform;
        }

        public void DoFlip()
        {
            _currentAction = MoveAction.Flip;
            _flipDirection = Vector3.up * 8f;
            CachedTransform.forward = _flipDirection.normalized;
        }

        /// <summary>
        /// The target is half a unit below the given point. On arrival, OnActionFinish reports the
        /// bite.
        /// </summary>
        public void MoveToRod(Vector3 prevInWaterPos)
        {
            _currentAction = MoveAction.ToRod;
            StartMoving(prevInWaterPos + new Vector3(0f, -0.5f, 0f));
        }

        public void OnCaught()
        {
            // Unlike OnDeath, this adds no pickup. It only stops updates and frees the spawn
            // placer's slot.
            IsDead = true;
            if (CurrentSpawnPlacer != null)
            {
                CurrentSpawnPlacer.RemoveObject();
            }
        }

        public bool IsJustMoving()
        {
            return !IsDead && _isBusy && _currentAction == MoveAction.Simple;
        }

        enum MoveAction
        {
            Simple,
            ToRod,
            Flip
        }

        /// <summary>
        /// A finished rod trip triggers OnBite only if the player's current item controller is a
        /// rod. After any finished action, including a flip, the fish goes back to a simple swim to
        /// a new point.
        /// </summary>
        private void OnActionFinish()
        {
            if (_currentAction == MoveAction.ToRod)
            {
                RodItemController rodItemController = _pvc.PlayerEquipmentController.GetCurrentItemController() as RodItemController;
                if (rodItemController != null)
                {
                    rodItemController.OnBite();
                }
            }
            
            _currentAction = MoveAction.Simple;
            StartMoving(SpawnZone.GetPointInside());
        }

        private void StartMoving(Vector3 position)
        {
            _interPoint = 0f;
            _travelTime = 0f;
            _startPoint = CachedTransform.position;
            _targetPoint = position;
            _travelDirection = (_targetPoint - _startPoint);
            // At speed 1.5, a 6-unit trip takes 6 / 1.5 = 4 seconds.
            _travelTimeFull = _travelDirection.magnitude / _travelSpeed;
            _travelDirection = _travelDirection.normalized;
            CachedTransform.forward = _travelDirection;
        }

        private void OnDeath()
        {
            // The fish stops animating and is rolled 90 degrees on z. It stays where it is,
            // because IsDead halts ManualUpdate, and the added WorldItem makes it a pickup.
            GetComponent<Animation>().Stop();
            Vector3 angles = CachedTransform.localEulerAngles;
            angles.z = 90f;
            CachedTransform.localEulerAngles = angles;

            WorldItem wi = gameObject.AddComponent<WorldItem>();
            wi.Init(FactoryManager.ItemHolderFactory.GetItem("raw_sea_bream", 1, 1f));
            IsDead = true;
        }
    }
}
