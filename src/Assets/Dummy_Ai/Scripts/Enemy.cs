/*
 * Runs an AI combatant that owns a small inventory, shows one of its child weapon models and
 * tracks a worry level fed by what its field of view detects. Initialize must be called first: it
 * wires the DummyAi brain, colliders and sound source, fills the inventory and starts the agent,
 * and Update does nothing until then. Each frame worry rises while targets are detected and decays
 * otherwise, and reaching ReactionLevelWorry sends the agent one SeeTarget reaction per sighting.
 * Choosing a weapon sets the animation flags, the visible model and the attack distance together.
 * Hits are applied here and then forwarded to the brain's OnHit.
 */
using System.Collections.Generic;
using Ai.Base;
using Ai.DecisionTreeBased;
using Controllers;
using UnityEngine;
using Models.Items;
using Controllers.InventoryData;
using Controllers.World.Base;
using Ai.Base;
using Models;
using Tools;

namespace Ai
{
    [RequireComponent(typeof(DummyAi))]
    public class Enemy : BaseLifeEntity, IHitable
    {
        [HideInInspector]
        [Header("Enemy")]
        public DummyAi AiBrain;
        [HideInInspector]
        public Inventory Inventory;

        [Header("Enemy Placers")]
        public Transform WeaponPlace;
        public Transform CheckObstacleTransform;

        [Header("Enemy Stats")]
        public float CurrentWorry;
        [Range(0, 5)]
        public float MaxWorryTime;
        [Range(0, 5)]
        public float ChillOutTime;
        [Range(1, 100)]
        public float ReactionLevelWorry;
        [Range(0, 1)]
        public float WalkSpeedMultiplier;
        [Range(0, 1)]
        public float RunSpeedMultiplier;
        /// <summary>
        /// Overwritten by UpdateAttackDistance on every weapon choice, so the inspector value only
        /// lasts until the first ChooseWeaponFromInventory call.
        /// </summary>
        [Range(0, 3)]
        public double AttackSqrDistance;

        [Range(1, 100)]
        public float MaxWorry = 100;
        [Range(0, 3)]
        public float MaxWorrySpeed = 1;
        private float _meleeWeaponAttackDistance = 3;
        public ItemHolder CurrentWeapon;

        [Header("Enemy Animation Triggers")]
        public bool SwitchingWeaponNow;
        public bool HaveMeleeWeapon;
        public bool HaveRifle;
        public bool Worry;

        public AudioSource EnemySounds;

        private GameManager _gameManager;
        /// <summary>
        /// Set only by Initialize; gates Update and FillInventory so neither runs before the brain
        /// and inventory exist.
        /// </summary>
        private bool _initialized;
        private List<Transform> _enemyWeapons;
        private float _fireWeaponAttackDistance;
        private float _currentWorryDownTime;
        private float _currentWorryUpTime;
        private bool _wasWorried;
        private Collider _deadCollider;
        private Collider _lifeCollider;
        private bool _rifleWasInHands;

        /// <summary>
        /// The order matters: weapon children are gathered before any choice hides or shows them,
        /// _initialized must be true before FillInventory or it adds nothing, and the agent starts
        /// last so its first decisions see a filled inventory.
        /// </summary>
        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            AiBrain = GetComponent<DummyAi>();
            _lifeCollider = GetComponent<CapsuleCollider>();
            _deadCollider = GetComponent<BoxCollider>();
            EnemySounds = GetComponent<AudioSource>();
            Inventory = new Inventory(1);
            GetWeaponsObjects();
            AiBrain.Initialize(gameManager);
            _initialized = true;
            FillInventory();
            AiBrain.Agent.StartAgent();
        }

        /// <summary>
        /// Takes a one-time snapshot of WeaponPlace's direct children, so children added later are
        /// missed; with no WeaponPlace the list stays empty and weapon choice shows no model.
        /// </summary>
        private void GetWeaponsObjects()
        {
            _enemyWeapons = new List<Transform>();
            if (WeaponPlace != null)
            {
                foreach (Transform child in WeaponPlace)
                {
                    _enemyWeapons.Add(child);
                }
            }
        }


        /// <summary>
        /// _rifleWasInHands latches: once HaveRifle has been true it stays true after the rifle is
        /// put away.
        /// </summary>
        private void Update()
        {
            if (_initialized)
            {
                if (!_rifleWasInHands)
                {
                    _rifleWasInHands = HaveRifle;
                }
                UpdateWorry();
            }

        }

        private void OnPlayerSelectedItemChanged(ItemHolder newItemHolder)
        {
            ChooseWeaponFromInventory(newItemHolder);
        }



        /// <summary>
        /// The given holder only picks a branch; the weapon actually held is looked up by fixed
        /// name in this enemy's own inventory. A holder that is both a handy tool and a fire weapon
        /// ends in the fire branch, since it runs second. A null holder, or a lookup that finds
        /// nothing, leaves choosedWeapon null.
        /// </summary>
        public void ChooseWeaponFromInventory(ItemHolder newItemHolder)
        {
            ItemHolder choosedWeapon = null;
            if (newItemHolder != null)
            {
                if (newItemHolder.Item.Weapon.HandyToolsProperties.Initialized)
                {
                    choosedWeapon = Inventory.GetItemHolderByItemName("metal_hatchet");
                    HaveMeleeWeapon = true;
                    HaveRifle = false;
                }

                if (newItemHolder.Item.Weapon.FireWeaponsProperties.Initialized)
                {
                    choosedWeapon = Inventory.GetItemHolderByItemName("ak47");
                    HaveMeleeWeapon = false;
                    HaveRifle = true;
                }
            }

            UpdateWeaponInHands(choosedWeapon);
            UpdateAttackDistance();
        }

        public void FillInventory()
        {
            if (_initialized)
            {
                var baseArrowItem = Models.FactoryManager.ItemBasePool.GetItem("metal_hatchet");
                InventoryController.CreateItem(Inventory, baseArrowItem, 1);
            }
        }

        #region Attack

        public void StartSwitch()
        {
            SwitchingWeaponNow = true;
        }

        public void EndSwitch()
        {
            SwitchingWeaponNow = false;
        }

        /// <summary>
        /// Reads CurrentWeapon, so a weapon must have been chosen before this runs; damage is the
        /// weapon's DamagePoints, while the rifle and hands use fixed 25 and 5.
        /// </summary>
        public void MeleeWeaponAttack()
        {
            Player.MakeDamage(CurrentWeapon.Item.BaseProperties.DamagePoints);
            AiBrain.GameManager.SoundManager.PlayWorldObjectSound("body_hit_1", EnemySounds);
        }

        public void RifleAttack()
        {
            Player.MakeDamage(25);
            AiBrain.GameManager.SoundManager.PlayWorldObjectSound("ak47_shot", EnemySounds);
        }

        public void HandsAttack()
        {
            Player.MakeDamage(5);
            AiBrain.GameManager.SoundManager.PlayWorldObjectSound("body_hit_1", EnemySounds);
        }
        #endregion

        #region Hit


        /// <summary>
        /// A living enemy loses DamagePoints times damageCoeff, so 20 points at 1.5 take 30 HP. A
        /// hit on an already dead one deals no damage; it swaps the capsule collider for the box
        /// collider and calls SetDeadReward. OnHit is forwarded in both cases.
        /// </summary>
        public void Hit(ItemBase item, float damageCoeff, Vector3? hitPos = null)
        {
            Debug.Log(name + "got a hit with a " + item.Names[0]);

            if (IsDead)
            {
                _lifeCollider.enabled = false;
                _deadCollider.enabled = true;
                SetDeadReward(_deadCollider);
            }
            else
            {
                MakeDamage(item.BaseProperties.DamagePoints * damageCoeff);
                _gameManager.SoundManager.PlayWorldObjectSound("player_hurt", EnemySounds);
            }

            if (AiBrain.OnHit != null)
            {
                AiBrain.OnHit(item, damageCoeff);
            }
        }

        public virtual MaterialType GetMaterialType()
        {
            return MaterialType.Meat;
        }
        #endregion

        #region IHitable implementation

        /// <summary>
        /// These accessors read and write the inherited HP fields directly, skipping the death
        /// handling done in Hit.
        /// </summary>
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

        #endregion
        public override void SetDeadReward(Collider colliderObj, bool unmoveable = true)
        {
        }

        #region WorryUpdates
        /// <summary>
        /// Worry is judged from last frame's CurrentWorry before it changes. While a target is
        /// seen, worry lerps toward MaxWorry with t = upTime / MaxWorryTime; with MaxWorryTime 2,
        /// MaxWorry 100 and 0.5 s frames it goes 0, 25, 62.5, 90.6, 100, then stops once upTime
        /// passes MaxWorryTime. Losing all targets resets the rise timer and the once-per-sighting
        /// flag, and worry decays toward 0 the same way over ChillOutTime.
        /// </summary>
        private void UpdateWorry()
        {
            Worry = CurrentWorry >= ReactionLevelWorry;
            if (Worry && !_wasWorried && AiBrain.FieldOfView.DetectedTargetsList.Count > 0)
            {
                AiBrain.Agent.DoReaction(AiStimulus.SeeTarget);
                _wasWorried = true;
            }
            if (AiBrain.FieldOfView.DetectedTargetsList.Count > 0)
            {
                _currentWorryDownTime = 0;
                if (_currentWorryUpTime <= MaxWorryTime)
                {
                    _currentWorryUpTime += Time.deltaTime;
                    CurrentWorry = Mathf.Lerp(CurrentWorry, MaxWorry, _currentWorryUpTime / MaxWorryTime);
                }
            }
            else
            {
                _wasWorried = false;
                _currentWorryUpTime = 0;
                if (_currentWorryDownTime <= ChillOutTime)
                {
                    _currentWorryDownTime += Time.deltaTime;
                    CurrentWorry = Mathf.Lerp(CurrentWorry, 0, _currentWorryDownTime / ChillOutTime);
                }
            }
        }
        #endregion
        
        /// <summary>
        /// With no CurrentWeapon, or one whose fire-weapon properties are not initialized, the
        /// melee distance is used.
        /// </summary>
        private void UpdateAttackDistance()
        {
            if (CurrentWeapon != null)
            {
                AttackSqrDistance = CurrentWeapon.Item.Weapon.FireWeaponsProperties.Initialized ? _fireWeaponAttackDistance : _meleeWeaponAttackDistance;
            }
            else
            {
                AttackSqrDistance = _meleeWeaponAttackDistance;
            }
        }

        /// <summary>
        /// A null choice clears both flags and hides every model but leaves CurrentWeapon as it
        /// was, so UpdateAttackDistance still sees the previous weapon.
        /// </summary>
        private void UpdateWeaponInHands(ItemHolder choosedWeapon)
        {
            if (choosedWeapon == null)
            {
                HaveMeleeWeapon = false;
                HaveRifle = false;

                foreach (Transform child in _enemyWeapons)
                {
                    child.gameObject.SetActive(false);
                }
            }
            else
            {
                CurrentWeapon = choosedWeapon;

                foreach (Transform child in _enemyWeapons)
                {
                    WorldItem npcWeapon = child.GetComponent<WorldItem>();
                    // Each child needs a WorldItem; it is shown only when its ItemType is among
                    // the chosen item's names, so every matching child is active at once.
                    child.gameObject.SetActive(choosedWeapon.Item.Names.Contains(npcWeapon.ItemType));
                }
            }
        }

    }
}
