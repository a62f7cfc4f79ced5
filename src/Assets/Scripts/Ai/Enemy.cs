/*
 * Drives an NPC body. It wires up its colliders, sound, a one-slot inventory, the weapon models
 * under WeaponPlace and its DummyAi brain. Each frame a worry level rises while the brain's field
 * of view detects targets and falls otherwise, and crossing ReactionLevelWorry sends a SeeTarget
 * stimulus to the agent. Choosing a weapon sets the held item, the animation flags, which weapon
 * model is visible and the attack distance. Hits either apply damage or, once dead, swap to the
 * dead collider and attach a loot box.
 */
using System.Collections.Generic;
using Assets.Scripts.Ai.Base;
using Assets.Scripts.Ai.DecisionTreeBased;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using UnityEngine;

namespace Assets.Scripts.Ai
{
    [RequireComponent(typeof(DummyAi))]
    public class Enemy : BaseLifeEntity, IHitable
    {
        [Header("Enemy")] 
        [HideInInspector] 
        public DummyAi AiBrain;
        [HideInInspector] 
        public Inventory Inventory;

        [Header("Enemy Placers")] 
        public Transform WeaponPlace;
        public Transform CheckObstacleTransform;

        [Header("Enemy Stats")] 
        public float CurrentWorry;
        [Range(1,100)]
        public float MaxWorry = 100f;
        [Range(0,3)]
        public float MaxWorrySpeed = 1f;
        [Range(0,5)]
        public float MaxWorryTime;
        [Range(0,5)]
        public float ChillOutTime;
        [Range(1,100)]
        public float ReactionLevelWorry;
        [Range(0f,1f)]
        public float WalkSpeedMultiplier;
        [Range(0f,1f)]
        public float RunSpeedMultiplier;
        [Range(0f,3f)]
        public double AttackSqrDistance;

        public ItemHolder CurrentWeapon;
        
        [Header("Enemy Animation Triggers")] 
        public bool SwitchingWeaponNow;
        public bool HaveMeleeWeapon;
        public bool HaveRifle;
        public bool Worry;

        public AudioSource EnemySounds;

        private GameManager _gameManager;
        private bool _initialized;
        private List<Transform> _enemyWeapons;

        private float _meleeWeaponAttackDistance = 3f;
        private float _fireWeaponAttackDistance;

        private float _currentWorryDownTime;
        private float _currentWorryUpTime;
        private bool _wasWorried;
        private Collider _deadCollider;
        private Collider _lifeCollider;
        private bool _rifleWasInHands;

        public void Initialize(GameManager gameManager)
        {
            // _initialized must be set before FillInventory, which does nothing otherwise. The
            // weapon list is gathered before any weapon change, and the brain is initialized
            // before its agent starts.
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

        private void GetWeaponsObjects()
        {
            _enemyWeapons = new List<Transform>();
            // Without a WeaponPlace the list stays empty, so weapon changes only update the flags.
            if(WeaponPlace==null) return;
            foreach (Transform weapon in WeaponPlace)
            {
                _enemyWeapons.Add(weapon);
            }
        }

        private void Update()
        {
            if (_initialized)
            {
                // Becomes true the first time a rifle is held and stays true even if the rifle is
                // switched away later. SetDeadReward uses it to add rifle loot.
                if (!_rifleWasInHands) _rifleWasInHands = HaveRifle;
                UpdateWorry();
            }
        }

        #region Weapons

        private void OnPlayerSelectedItemChanged(ItemHolder newItemHolder)
        {
            ChooseWeaponFromInventory(newItemHolder);
        }

        public void ChooseWeaponFromInventory(ItemHolder newItemHolder)
        {
            ItemHolder choosedWeapon = null;
            // The selected item only picks a weapon type; the held item is looked up by name in
            // this enemy's own inventory. If both property sets are initialized, the rifle branch
            // runs last and wins. A null item, or one with neither set, leaves choosedWeapon null,
            // which hides every weapon.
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
            
            // When choosedWeapon is null, CurrentWeapon keeps its previous value, and
            // UpdateAttackDistance still reads it.
            UpdateWeaponInHands(choosedWeapon);
            UpdateAttackDistance();
        }

        public void FillInventory()
        {
            if (_initialized)
            {
                InventoryController.CreateItem(Inventory, FactoryManager.ItemBasePool.GetItem("metal_hatchet"));
            }
        }

        public void StartSwitch()
        {
            SwitchingWeaponNow = true;
        }
        
        public void EndSwitch()
        {
            SwitchingWeaponNow = false;
        }

        #endregion

        #region AiOperate

        public void MeleeWeaponAttack()
        {
            // Requires CurrentWeapon to be set. Damage comes from the weapon's DamagePoints, while
            // the rifle and hands attacks below use fixed values of 25 and 5.
            Player.MakeDamage(CurrentWeapon.Item.BaseProperties.DamagePoints);
            AiBrain.GameManager.SoundManager.PlayWorldObjectSound("body_hit_1", EnemySounds);
        }

        public void RifleAttack()
        {
            Player.MakeDamage(25);
            AiBrain.GameManager.SoundManager.PlayWorldObjectSound("ak47_shot", EnemySounds );
        }

        public void HandsAttack()
        {
            Player.MakeDamage(5);
            AiBrain.GameManager.SoundManager.PlayWorldObjectSound("body_hit_1", EnemySounds);
        }

        public void Hit(ItemBase item, float damageCoeff, Vector3? hitPos = null)
        {
            Debug.Log(name + "got a hit with a " + item.Names[0]);
            // IsDead is read before any damage is applied, so here the collider swap and loot box
            // happen only for a hit that arrives after death. The GetComponent check keeps later
            // hits from adding a second InventoryBox.
            if (IsDead)
            {
                _lifeCollider.enabled = false;
                _deadCollider.enabled = true;
                if (_deadCollider.GetComponent<InventoryBox>() == null) SetDeadReward(_deadCollider);
            }
            else
            {
                // Damage scales linearly: DamagePoints 20 with damageCoeff 1.5 deals 30.
                MakeDamage(item.BaseProperties.DamagePoints * damageCoeff);
                _gameManager.SoundManager.PlayWorldObjectSound("player_hurt", EnemySounds);
            }

            // OnHit is raised for hits on both living and dead enemies.
            if(AiBrain.OnHit!=null) AiBrain.OnHit(item, damageCoeff);
        }

        public virtual MaterialType GetMaterialType()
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

        public override void SetDeadReward(Collider colliderObj, bool unmoveable = true)
        {
            var cache = colliderObj.gameObject.AddComponent<InventoryBox>();
            cache.MaxSlots = 8;
            cache.InitialItems = new Dictionary<string, int>();
            // Unity's integer Random.Range excludes its upper bound. Ammo is 2 to 13, wood 30 to
            // 199, stone 0 to 29, and water and meat 0 or 1. One hatchet is always added.
            if (_rifleWasInHands)
            {
                cache.InitialItems["ak47"] = 1;
                cache.InitialItems["ammo_ak47"] = Random.Range(2, 14);
            }
            cache.InitialItems["wood"] = Random.Range(30, 200);
            cache.InitialItems["stone"] = Random.Range(0, 30);
            cache.InitialItems["water_bottle"] = Random.Range(0, 2);
            cache.InitialItems["raw_meat"] = Random.Range(0, 2);
            cache.InitialItems["metal_hatchet"] = 1;
            cache.Name = Name;
            cache.Undestroyable = true;
            cache.Unmoveable = unmoveable;
        }

        #endregion

        #region AnimationTriggers

        private void UpdateWorry()
        {
            // The SeeTarget reaction fires once per sighting, because _wasWorried blocks repeats
            // and is cleared only when no targets are detected.
            Worry = CurrentWorry >= ReactionLevelWorry;
            if (Worry && !_wasWorried && AiBrain.FieldOfView.DetectedTargetsList.Count > 0)
            {
                AiBrain.Agent.DoReaction(AiStimulus.SeeTarget);
                _wasWorried = true;
            }
            if (AiBrain.FieldOfView.DetectedTargetsList.Count > 0)
            {
                _currentWorryDownTime = 0f;
                // Mathf.Lerp clamps its ratio to 0..1. With MaxWorryTime 2, MaxWorry 100 and
                // frames of 0.5 s starting from 0, worry goes 25, 62.5, 90.6, then 100, and the
                // timer stops once it passes MaxWorryTime. A MaxWorryTime of 0 gives an infinite
                // ratio that clamps to 1, so worry jumps straight to MaxWorry.
                if (_currentWorryUpTime <= MaxWorryTime)
                {
                    _currentWorryUpTime += Time.deltaTime;
                    CurrentWorry = Mathf.Lerp(CurrentWorry, MaxWorry, _currentWorryUpTime / MaxWorryTime);
                }
            }
            else
            {
                _wasWorried = false;
                _currentWorryUpTime = 0f;
                // The decay mirrors the rise: it eases CurrentWorry toward 0 over ChillOutTime,
                // and the timer restarts from 0 after every sighting.
                if (_currentWorryDownTime <= ChillOutTime)
                {
                    _currentWorryDownTime += Time.deltaTime;
                    CurrentWorry = Mathf.Lerp(CurrentWorry, 0, _currentWorryDownTime / ChillOutTime);
                }
            }
        }

        private void UpdateAttackDistance()
        {
            if (CurrentWeapon != null)
            {
                // Any weapon without initialized fire-weapon properties counts as melee and gives
                // 3; fire weapons take _fireWeaponAttackDistance.
                AttackSqrDistance = !CurrentWeapon.Item.Weapon.FireWeaponsProperties.Initialized ? _meleeWeaponAttackDistance : _fireWeaponAttackDistance;
            }
            else
            {
                AttackSqrDistance = _meleeWeaponAttackDistance;
            }
        }

        private void UpdateWeaponInHands(ItemHolder choosedWeapon)
        {
            if (choosedWeapon == null)
            {
                HaveMeleeWeapon = false;
                HaveRifle = false;
                // Clearing both flags here overrides the flags set in ChooseWeaponFromInventory
                // when a name lookup yields null.
                foreach (Transform transform in _enemyWeapons) transform.gameObject.SetActive(false);
            }
            else
            {
                CurrentWeapon = choosedWeapon;
                // Shows exactly those children whose WorldItem.ItemType is among the weapon's
                // names and hides the rest, so every child under WeaponPlace needs a WorldItem.
                foreach (Transform transform in _enemyWeapons)
                    transform.gameObject.SetActive(choosedWeapon.Item.Names.Contains(transform.GetComponent<WorldItem>().ItemType));
            }
        }

        #endregion
    }
}
