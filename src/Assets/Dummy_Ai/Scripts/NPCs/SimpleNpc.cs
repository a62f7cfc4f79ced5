/*
 * Runs a character-controller NPC that walks, turns, jumps, attacks the player, harvests, and
 * falls into a ragdoll when hit hard. Awake gathers components and the animation trigger map;
 * Initialize then finds the player and target, starts the DummyAi brain, fills the inventory and
 * places the NPC at its spawn point. While alive, each frame updates worry (when NeedUpdateWorry
 * is set) and checks for a fast object nearby that knocks the NPC over. Movement and animation go
 * through Move and SwitchAnimationTo, which share CurrentSpeed. Attacks check the brain's current
 * job name and the squared distance to the player before dealing damage.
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
using Controllers.Characters.PlayerControllers;
using Controllers.Target;
using Models;
using Tools;

namespace Ai.SimpleNPC
{
    public class SimpleNpc : BaseLifeEntity, IHitable
    {
        [Header("Enemy")]
        [HideInInspector]
        public DummyAi AiBrain;
        [HideInInspector]
        public Inventory Inventory;

        [Header("Enemy Placers")]
        public Transform WeaponPlace;
        public Transform CheckObstacleTransform;
        public Transform DeformationSystemTransform;

        [Header("Enemy Stats")]
        public float CurrentWorry;
        [Range(0, 5)]
        public float MaxWorryTime;
        [Range(0, 5)]
        public float ChillOutTime;
        [Range(1, 100)]
        public float ReactionLevelWorry;
        public float FireWeaponAttackDistance;
        /// <summary>
        /// Compared against squared distances, so a value of 3 means a reach of about 1.73 units.
        /// </summary>
        public float CurrentAttackSqrDistance;
        [Range(0, 6)]
        public float WalkSpeed = 3;
        [Range(0, 6)]
        public float RunSpeed = 5;
        [Range(0, 5)]
        public float JumpPower;

        [Range(1, 100)]
        public float MaxWorry = 100;
        [Range(0, 3)]
        public float MaxWorrySpeed = 1;
        [Range(1, 100)]
        public float MeleeWeaponAttackDistance = 3;

        public ItemHolder CurrentWeapon;

        [Header("Enemy Animation Triggers")]
        public SimpleNpcAnimation CurrentAnimationState;
        public bool HaveMeleeWeapon;
        public bool HaveRifle;
        public bool Worry;
        public RagdollHelper RagdollHelper;

        [HideInInspector]
        public AudioSource EnemySounds;

        /// <summary>
        /// Set by Initialize; while false, Update skips the worry logic entirely.
        /// </summary>
        [HideInInspector]
        public bool NeedUpdateWorry;

        private GameManager _gameManager;
        private bool _initialized;
        private List<Transform> _enemyWeapons;
        private float _currentWorryDownTime;
        private float _currentWorryUpTime;
        private bool _wasWorried;
        /// <summary>
        /// Enabled only when the NPC dies, by Hit or CarHit.
        /// </summary>
        public BoxCollider DeadCollider;



        #region MonoBehaviourButNotReally

        private bool _rifleWasInHands;
        /// <summary>
        /// Seconds left in the current 0.5 s turn blend; a new turn cannot start until it reaches
        /// zero.
        /// </summary>
        private float _turnTime;
        private Vector3 _initDirection;
        /// <summary>
        /// Carried across frames so the vertical speed keeps building from gravity while airborne.
        /// </summary>
        private Vector3 _jumpVelocity;
        private Animator _animator;
        private Dictionary<SimpleNpcAnimation, string> _animationsDict;
        public CharacterController CharacterController;
        public float CurrentSpeed = 1;
        [Range(0, 3)]
        public float Gravity = 1;

        /// <summary>
        /// Counts only frames with no triggering object nearby while ragdolled, and is not reset
        /// when one comes back, so the 5 s can add up across gaps.
        /// </summary>
        private float _ragdollTimer;

        /// <summary>
        /// Inventory is built here rather than in Initialize so it exists before FillInventory runs
        /// there.
        /// </summary>
        private void Awake()
        {
            _animator = GetComponent<Animator>();
            AiBrain = GetComponent<DummyAi>();
            RagdollHelper = GetComponent<RagdollHelper>();
            EnemySounds = GetComponent<AudioSource>();
            CharacterController = GetComponent<CharacterController>();
            // Keys are animation states and values the Animator trigger names; SwitchAnimationTo
            // and ResetAllAnimationTriggers both read it, so a state missing here throws
            // KeyNotFoundException on switch.
            _animationsDict = new Dictionary<SimpleNpcAnimation, string>()
        {
            {SimpleNpcAnimation.Idle, "Idle" },
            {SimpleNpcAnimation.Walk, "Walk" },
            {SimpleNpcAnimation.Run, "Run" },
            {SimpleNpcAnimation.MeleeAttack, "MeleeAttack" },
            {SimpleNpcAnimation.NoWeaponAttack, "NoWeaponAttack" },
            {SimpleNpcAnimation.RifleAttack, "RifleAttack" },
            {SimpleNpcAnimation.Death, "Death" },
            {SimpleNpcAnimation.Jump, "Jump" },
            {SimpleNpcAnimation.StandUp, "StandUp" },

        };
            Inventory = new Inventory(1);
        }

        /// <summary>
        /// FillInventory must follow _initialized = true or it adds nothing; the NPC is placed
        /// before StartAgent so the agent's first decisions see the spawn position.
        /// </summary>
        public void Initialize(GameManager gameManager, Vector3 spawnPos)
        {
            _gameManager = gameManager;
            Player = FindObjectOfType<PlayerViewController>();
            // Replaces the field of view's targets with the single ImTarget found in the scene.
            GetComponent<FieldOfView>().Targets = new List<ImTarget>() { FindObjectOfType<ImTarget>() };
            GetWeaponsObjects();
            AiBrain.Initialize(gameManager);
            _initialized = true;
            FillInventory();
            transform.position = spawnPos;
            AiBrain.Agent.StartAgent();
            NeedUpdateWorry = true;

        }

        /// <summary>
        /// Dead NPCs skip everything here, including ragdoll recovery, so one that dies ragdolled
        /// stays that way.
        /// </summary>
        private void Update()
        {
            if (_initialized && !IsDead)
            {
                if (NeedUpdateWorry)
                {
                    UpdateWorry();
                }
                CheckRagdoll();
            }
        }

        /// <summary>
        /// Looks for a collider named HoodObj inside a radius-3 capsule from the feet to 2 units
        /// up. Its Rigidbody, two parents up, triggers CarHit when a ray along its velocity hits
        /// something and its speed is over 10. With no such object nearby, a ragdolled NPC recovers
        /// after 5 s.
        /// </summary>
        private void CheckRagdoll()
        {
            var colliders = Physics.OverlapCapsule(transform.position + Vector3.up * 2, transform.position, 3);
            Rigidbody targetRigidbody = null;
            foreach (Collider coll in colliders)
            {
                if (coll.transform.name == "HoodObj")
                {
                    // Expects the Rigidbody two levels above the matched collider; a shallower
                    // hierarchy throws on the null parent.
                    targetRigidbody = coll.transform.parent.parent.GetComponent<Rigidbody>();
                    break;
                }
            }

            if (targetRigidbody != null)
            {
                if (!RagdollHelper.ragdolled)
                {
                    RaycastHit hit;
                    Ray ray = new Ray(targetRigidbody.transform.position, targetRigidbody.velocity.normalized);
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (targetRigidbody.velocity.magnitude > 10)
                        {
                            CarHit();
                        }
                    }
                }
            }
            else
            {
                if (RagdollHelper.ragdolled)
                {
                    _ragdollTimer += Time.deltaTime;
                    if (_ragdollTimer >= 5)
                    {
                        _ragdollTimer = 0;
                        RagdollHelper.ragdolled = false;
                    }
                }
            }
        }


        public void EnableCharacterController()
        {
        }

        /// <summary>
        /// The direction is flattened and normalized, so only its heading matters and speed comes
        /// from CurrentSpeed.
        /// </summary>
        public void Move(Vector3 direction, bool jump = false)
        {
            direction.y = 0;


            Vector3 finalDirection = direction.normalized;

            // Unity's vector != is approximate, so tiny heading differences do not restart the
            // turn.
            if (transform.forward != finalDirection && _turnTime <= 0)
            {
                _turnTime = 0.5f;
                _initDirection = transform.forward;
            }

            if (_turnTime > 0)
            {
                // The blend runs from the old facing at t = 1 to the new one at t = 0; with 0.25 s
                // left the NPC faces halfway between.
                transform.forward = Vector3.Lerp(finalDirection, _initDirection, _turnTime / 0.5f);
                _turnTime -= Time.deltaTime;
            }

            else
            {
                transform.forward = finalDirection;
            }

            if (CharacterController.isGrounded == true)
            {
                if (jump == true)
                {
                    SwitchAnimationTo(SimpleNpcAnimation.Jump);
                    // A jump keeps a third of the current controller velocity horizontally and
                    // sets the vertical part to JumpPower.
                    _jumpVelocity = CharacterController.velocity / 3;
                    _jumpVelocity.y = JumpPower;
                }

                else
                {
                    _jumpVelocity = Vector3.zero;
                }
            }
            else
            {
                // Airborne, vertical speed falls by gravity each frame; on the ground it is
                // cleared unless jumping.
                _jumpVelocity.y += Physics.gravity.y * Time.smoothDeltaTime;
            }

            finalDirection += _jumpVelocity;

            // The jump velocity is scaled by CurrentSpeed too: JumpPower 2 while running at 5
            // gives an initial rise of 10 units per second.
            CharacterController.Move(finalDirection * Time.deltaTime * CurrentSpeed);
        }

        /// <summary>
        /// Repeating the current state does nothing. Only Run and Walk change CurrentSpeed; other
        /// states keep the previous speed. All triggers are reset first so a trigger left pending
        /// from an earlier switch cannot fire afterward.
        /// </summary>
        public void SwitchAnimationTo(SimpleNpcAnimation newState)
        {
            if (CurrentAnimationState != newState)
            {
                if (newState == SimpleNpcAnimation.Run)
                    CurrentSpeed = RunSpeed;
                if (newState == SimpleNpcAnimation.Walk)
                    CurrentSpeed = WalkSpeed;

                ResetAllAnimationTriggers();
                _animator.SetTrigger(_animationsDict[newState]);

                CurrentAnimationState = newState;
            }
        }
        #endregion

        #region Dead
        public override void SetDeadReward(Collider colliderObj, bool unmoveable = true)
        {
        }
        #endregion


        /// <summary>
        /// Sorts the visible-trees list in place with ToNPCDistanceComparer keyed on this NPC, then
        /// returns the first min(count, total) entries; a count above the total returns them all,
        /// and a negative count makes GetRange throw.
        /// </summary>
        public List<Vector3> FindClosestTrees(int count)
        {
            List<Vector3> trees = new List<Vector3>(count);
            var visibleTrees = AiBrain.GameManager.DataManager.MainGameLogic.LevelManager.TerrainResourcesManager.GameSpaceManager.GetVisibleTrees();
            visibleTrees.Sort(new ToNPCDistanceComparer() { NpcTransform = this.AiBrain.Enemy.transform });
            trees = visibleTrees.GetRange(0, Mathf.Min(count, visibleTrees.Count));
            return trees;
        }

        /// <summary>
        /// After a blow, a dead player switches the NPC to Walk.
        /// </summary>
        private void CheckPlayerDead()
        {
            if (Player.GlobalPlayer.PlayerStatsController.LiveStats.IsDead)
            {
                SwitchAnimationTo(SimpleNpcAnimation.Walk);
            }
        }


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

        public void FillInventory()
        {
            if (_initialized)
            {
                var baseArrowItem = Models.FactoryManager.ItemBasePool.GetItem("metal_hatchet");
                InventoryController.CreateItem(Inventory, baseArrowItem, 1);
            }
        }

        /// <summary>
        /// Same choice rules as the enemy version, but picking a fire weapon also latches
        /// _rifleWasInHands.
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
                    _rifleWasInHands = true;
                    choosedWeapon = Inventory.GetItemHolderByItemName("ak47");
                    HaveMeleeWeapon = false;
                    HaveRifle = true;
                }
            }

            UpdateWeaponInHands(choosedWeapon);
            UpdateAttackDistance();
        }


        private void OnPlayerSelectedItemChanged(ItemHolder newItemHolder)
        {
            ChooseWeaponFromInventory(newItemHolder);
        }


        #region Attack

        /// <summary>
        /// The two job checks are independent: an Attack job hits the player only within
        /// CurrentAttackSqrDistance, and a Harvest job just plays the wood-hit sound. It reads
        /// CurrentWeapon, so a weapon must have been chosen first.
        /// </summary>
        public void MeleeWeaponAttack()
        {
            if (AiBrain.Agent.CurrentJobName.Contains("Attack"))
            {
                float distance = (Player.CachedTransform.position - transform.position).sqrMagnitude;
                if (distance <= CurrentAttackSqrDistance)
                {
                    Player.MakeDamage(CurrentWeapon.Item.BaseProperties.DamagePoints);
                    AiBrain.GameManager.SoundManager.PlayWorldObjectSound("body_hit_1", EnemySounds);
                    CheckPlayerDead();
                }
            }

            if (AiBrain.Agent.CurrentJobName.Contains("Harvest"))
            {
                AiBrain.GameManager.SoundManager.PlayWorldObjectSound("wood_hit_big_2", EnemySounds);
            }
        }

        /// <summary>
        /// Unlike the melee and hands attacks, this one does not check the current job name.
        /// </summary>
        public void RifleAttack()
        {
            float distance = (Player.CachedTransform.position - transform.position).sqrMagnitude;
            if (distance <= CurrentAttackSqrDistance)
            {
                Player.MakeDamage(25);
                AiBrain.GameManager.SoundManager.PlayWorldObjectSound("ak47_shot", EnemySounds);
                CheckPlayerDead();
            }
        }

        public void HandsAttack()
        {
            if (AiBrain.Agent.CurrentJobName.Contains("Attack"))
            {
                float distance = (Player.CachedTransform.position - transform.position).sqrMagnitude;
                if (distance <= CurrentAttackSqrDistance)
                {
                    Player.MakeDamage(5);
                    AiBrain.GameManager.SoundManager.PlayWorldObjectSound("body_hit_1", EnemySounds);
                    CheckPlayerDead();
                }
            }
        }
        #endregion


        #region Animation
        private void ResetAllAnimationTriggers()
        {
            foreach (KeyValuePair<SimpleNpcAnimation, string> pair in _animationsDict)
            {
                _animator.ResetTrigger(pair.Value);
            }
        }
        #endregion

        #region Update Worry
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

        private void UpdateAttackDistance()
        {
            if (CurrentWeapon != null)
            {
                CurrentAttackSqrDistance = CurrentWeapon.Item.Weapon.FireWeaponsProperties.Initialized ? FireWeaponAttackDistance : MeleeWeaponAttackDistance;
            }
            else
            {
                CurrentAttackSqrDistance = MeleeWeaponAttackDistance;
            }
        }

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
                    // Children are matched by GameObject name, so any child named otherwise keeps
                    // its active state.
                    if (child.gameObject.name == "Ak47")
                        child.gameObject.SetActive(choosedWeapon.Item.Names.Contains("ak47"));
                    if (child.gameObject.name == "MetalHatchet")
                        child.gameObject.SetActive(choosedWeapon.Item.Names.Contains("metal_hatchet"));
                }
            }
        }


        /// <summary>
        /// The controller is disabled and the ragdoll set before the 50 damage, so the NPC falls
        /// whether or not it dies.
        /// </summary>
        public void CarHit()
        {
            CharacterController.enabled = false;
            RagdollHelper.ragdolled = true;
            MakeDamage(50);
            if (IsDead)
            {
                DeadCollider.enabled = true;
                SetDeadReward(DeadCollider);
                CharacterController.enabled = false;
                RagdollHelper.ragdolled = true;
            }
            else
            {
                _gameManager.SoundManager.PlayWorldObjectSound("player_hurt", EnemySounds);
            }
        }

        #region Hit

        

        /// <summary>
        /// Damage is applied only while alive; the hit that kills switches to the dead collider,
        /// disables the controller and ragdolls the body. Hits on a dead NPC still reach OnHit.
        /// </summary>
        public void Hit(ItemBase item, float damageCoeff, Vector3? hitPos = null)
        {
            if (!IsDead)
            {
                MakeDamage(item.BaseProperties.DamagePoints * damageCoeff);
                if (IsDead)
                {
                    CharacterController.enabled = false;
                    DeadCollider.enabled = true;
                    SetDeadReward(DeadCollider);
                    RagdollHelper.ragdolled = true;
                }
                else
                {
                    _gameManager.SoundManager.PlayWorldObjectSound("player_hurt", EnemySounds);
                }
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
        /// handling in Hit.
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
    }
}
