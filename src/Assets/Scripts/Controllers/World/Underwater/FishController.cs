/*
 * Moves a pooled fish around its spawn zone, toward a fishing rod or in a jump, and turns it into
 * a pickup item when it is killed. SetPosition starts the fish: it marks it busy, places it and
 * picks a target inside SpawnZone. ManualUpdate, called from outside each frame, then moves it in
 * a straight line at constant speed. On arrival, OnActionFinish picks a new point. MoveToRod and
 * DoFlip change the current action, and reaching the rod notifies the player's rod controller.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.World.Spawn;
using Assets.Scripts.Models;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.PlayerItems.ItemControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Underwater
{
    public class FishController : MonoBehaviour, IHitable, IPoolObject
    {
        private PlayerViewController _pvc;

        private bool _isBusy;

        private MoveAction _currentAction = MoveAction.Simple;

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

        public bool IsDead { get; set; }

        public Transform CachedTransform { get; private set; }

        public FishSpawnZone SpawnZone { get; set; }

        public FishSpawnPlacer CurrentSpawnPlacer { get; set; }

        public void Initialize(GameManager gameManager)
        {
            _pvc = gameManager.DataManager.MainGameLogic.LevelManager.Player;
            CachedTransform = transform;
            
            GetComponent<Animation>().Play();

            // A value of 1 means no travel is in progress; StartMoving resets it to 0.
            _interPoint = 1;

            _travelSpeed = 1.5f;

            // Every fish starts with 8 hp. RestoreState and SetCurrentHp change only the current
            // value.
            _currentHp = 8;
            _maxHp = 8;
        }

        public void RestoreState(float health)
        {
            _currentHp = health;
        }

        public bool IsFarFromPlayer()
        {
            // A squared distance above 900 means more than 30 units from the player, which avoids
            // a square root.
            return (_pvc.CachedTransform.position - CachedTransform.position).sqrMagnitude > 900;
        }

        public void Hit(ItemBase weapon, float damageCoeff, Vector3? hitPos = null)
        {
            _currentHp -= weapon.BaseProperties.DamagePoints * damageCoeff;

            // Death needs health strictly below zero. At 8 hp, damage 4 with coefficient 2 leaves
            // exactly 0 and the fish alive. The IsDead check stops a second WorldItem from being
            // added.
            if (_currentHp < 0 && !IsDead)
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

        public TemplateBase GetTemplate()
        {
            return null;
        }

        public void ManualUpdate(float delta)
        {
            // A fish that is idle in the pool or dead does not move.
            if(_isBusy == false || IsDead)
                return;

            if (_currentAction == MoveAction.Flip)
            {
                // The jump is a ballistic arc: upward speed starts at 8 and drops by 7 per second.
                // The peak comes after about 1.14 s, roughly 4.6 units above the start.
                CachedTransform.position += _flipDirection * delta;

                _flipDirection -= Vector3.up * delta * 7.0f;

                // The jump ends only while falling, once the fish is at least half a unit below
                // the zone's water level.
                if (_flipDirection.y < 0)
                {
                    if (CachedTransform.position.y <= SpawnZone.WaterLevel - 0.5f)
                    {
                        OnActionFinish();
                    }
                }

                return;
            }

            if (_interPoint >= 1)
            {
                OnActionFinish();
            }
            else
            {
                _travelTime += delta;

                // Progress is elapsed time over full travel time. A target 3 units away at speed
                // 1.5 takes 2 s, so after 1 s the fish is halfway. Vector3.Lerp clamps values past
                // 1 on the last frame.
                _interPoint = _travelTime / _travelTimeFull;

                CachedTransform.position = Vector3.Lerp(_startPoint, _targetPoint, _interPoint);
            }
        }

        public void SetPosition(Vector3 fishPos)
        {
            _isBusy = true;
            this.transform.position = fishPos;
            // SpawnZone must be assigned before this call, because the first target comes from it.
            StartMoving(SpawnZone.GetPointInside());
        }

        public void OnObjectPulled()
        {
            // Returning the fish to the pool stops its movement and detaches it from its placer.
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
            _flipDirection = Vector3.up * 8.0f;
            // Points the fish's nose straight up for the jump.
            CachedTransform.forward = _flipDirection.normalized;
        }

        public void MoveToRod(Vector3 prevInWaterPos)
        {
            _currentAction = MoveAction.ToRod;

            // The target is half a unit below the given point.
            StartMoving(prevInWaterPos + new Vector3(0, -0.5f, 0));
        }

        public void OnCaught()
        {
            IsDead = true;

            // Being caught only marks the fish dead and frees the placer's slot. No pickup item is
            // created here.
            if (CurrentSpawnPlacer != null)
                CurrentSpawnPlacer.RemoveObject();
        }

        public bool IsJustMoving()
        {
            return IsDead == false && _isBusy && _currentAction == MoveAction.Simple;
        }

        private void OnActionFinish()
        {
            if (_currentAction == MoveAction.ToRod)
            {
                // The bite fires only if the player's currently equipped item controller is a rod.
                var rodController = _pvc.PlayerEquipmentController.GetCurrentItemController() as RodItemController;
                if(rodController != null)
                    rodController.OnBite();
            }

            _currentAction = MoveAction.Simple;

            StartMoving(SpawnZone.GetPointInside());
        }

        private void StartMoving(Vector3 position)
        {
            _interPoint = 0;

            _travelTime = 0;

            _startPoint = CachedTransform.position;

            _targetPoint = position;

            _travelDirection = _targetPoint - _startPoint;
            // Travel time is distance divided by the fixed speed of 1.5.
            _travelTimeFull = _travelDirection.magnitude / _travelSpeed;

            _travelDirection = _travelDirection.normalized;

            CachedTransform.forward = _travelDirection;
        }

        private void OnDeath()
        {
            //disable animator
            GetComponent<Animation>().Stop();

            //flip it over
            var angles = CachedTransform.localEulerAngles;
            angles.z = 90;
            CachedTransform.localEulerAngles = angles;

            //add container logic
            var go = gameObject;
            // The fish's own GameObject becomes the pickup, holding one "raw_sea_bream".
            var container = go.AddComponent<WorldItem>();
            container.Init(ItemHolderFactory.GetItem("raw_sea_bream", 1, 1f));

            IsDead = true;
        }

        private enum MoveAction
        {
            Simple,
            ToRod,
            Flip
        }
    }
}
