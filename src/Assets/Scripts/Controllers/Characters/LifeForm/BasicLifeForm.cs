/*
 * Gives animals their shared runtime core. Init wires up the template, audio, animator, loot
 * inventory and navigation agent, and each subclass then builds the Behaviour state machine. An
 * outside caller drives ManualUpdate each frame, which steps the current behaviour state, then the
 * agent, then the subclass hook. Health falls through Hit, and subclasses react in OnHit; the
 * agent's target-reached event reaches them through OnReachTarget. Pool callbacks pause and revive
 * an instance, and SetDeadReward rolls the body's loot into a companion BasicLifeFormInventory,
 * which only shows a hint once it is enabled.
 */
using System;
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.World;
using Controllers.World.Base;
using Controllers.World.LifeFormNavigation;
using Models;
using Models.Interactive.Interfaces;
using UI.GameUi.GameInventory;
using UnityEngine;
using Object = System.Object;

namespace Controllers.Characters.LifeForm
{
    /// <summary>
    /// Init reads CharacterAndNavMeshAgent with GetComponent, so Unity adds that component
    /// alongside this one.
    /// </summary>
    [RequireComponent(typeof(CharacterAndNavMeshAgent))]
    public class BasicLifeForm : MonoBehaviour, IPoolObject
    {
        #region Fields

        public Animator Animator;
        /// <summary>
        /// Must be assigned in the inspector: Init calls it without a null check and leaves it
        /// disabled until SetDeadReward runs.
        /// </summary>
        [SerializeField] protected BasicLifeFormInventory _lootInventory;
        protected BasicLifeFormsSpawnZone _habitat;
        protected PlayerViewController _player;
        protected GameManager _gameManager;
        /// <summary>
        /// Guards ManualUpdate; it is cleared while the object sits in the pool and set again on
        /// retrieval.
        /// </summary>
        protected bool _initialized;

        #endregion

        #region Properties

        public BasicLifeFormTemplate BasicLifeFormTemplate { get; protected set; }
        public AudioSource EntityAudioSource { get; protected set; }
        /// <summary>
        /// Init here leaves this null; each subclass assigns it after base.Init, and both
        /// ManualUpdate and PlaceIn call into it.
        /// </summary>
        public Tools.FiniteStateMachine.FiniteStateMachine Behaviour { get; protected set; }
        public float CurrentHp { get; protected set; }
        public List<string> AnimationStates { get; protected set; }

        /// <summary>
        /// Setting the habitat also moves the agent onto that zone's nav mesh with the "Walkable"
        /// area, so it needs NavigationAgent, which exists only after Init.
        /// </summary>
        public BasicLifeFormsSpawnZone Habitat
        {
            get { return _habitat; }
            set
            {
                _habitat = value;
                NavigationAgent.SetCurrentNavMeshBox(_habitat, "Walkable");
            }
        }

        public CharacterAndNavMeshAgent NavigationAgent { get; protected set; }
        public float SqrDistanceToPlayer { get; protected set; }
        public float CurrentWorry { get; protected set; }
        public float ReactionLevelWorry { get; protected set; }
        public float MaxWorry { get; protected set; }

        #endregion

        #region Main

        /// <summary>
        /// Order matters: the template is stored before GetMaxHp and the loot inventory read it,
        /// and the agent is initialised before its stopping distance and event are set.
        /// SqrDistanceToPlayer starts at 1000, a squared value of about 31.6 units, until
        /// UpdateSqrDistanceToPlayer first runs.
        /// </summary>
        public virtual void Init(BasicLifeFormTemplate basicLifeFormTemplate)
        {
            _gameManager = GameManager.Instance;
            _player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            EntityAudioSource = GetComponent<AudioSource>();
            BasicLifeFormTemplate = basicLifeFormTemplate;
            Animator = GetComponent<Animator>();
            SqrDistanceToPlayer = 1000f;
            CurrentWorry = 0f;
            // Worry scale: subclasses' gradual updates climb toward MaxWorry 2, while a single hit
            // adds more than that in one step.
            ReactionLevelWorry = 1f;
            MaxWorry = 2f;

            SetCurrentHp(GetMaxHp());
            _lootInventory.Initialize(BasicLifeFormTemplate);
            _lootInventory.enabled = false;
            NavigationAgent = GetComponent<CharacterAndNavMeshAgent>();
            NavigationAgent.Initialize();
            NavigationAgent.StoppingDisance = 2.5f;
            NavigationAgent.OnTargetReached += OnReachTarget;

            _initialized = true;
        }
        
        /// <summary>
        /// Called by whoever owns the animal rather than by Unity's Update. It does nothing until
        /// Init or pool retrieval has set _initialized, or while there is no player; the behaviour
        /// state steps before the agent.
        /// </summary>
        public void ManualUpdate(float delta)
        {
            if (!_initialized || _player == null)
            {
                return;
            }

            Behaviour.CurrentState.Update(delta);
            NavigationAgent.ManualUpdate(delta);
            OnUpdate(delta);
        }

        protected virtual void OnUpdate(float delta)
        {
        }

        private void OnDestroy()
        {
            if (NavigationAgent != null)
            {
                NavigationAgent.OnTargetReached -= OnReachTarget;
            }
        }

        /// <summary>
        /// Used to spawn: teleports the agent, clears worry and restarts the behaviour, so Init and
        /// the subclass's Behaviour assignment must come first.
        /// </summary>
        public virtual void PlaceIn(Vector3 position)
        {
            NavigationAgent.PlaceAt(position);
            CurrentWorry = 0f;
            Behaviour.Activate();
        }

        /// <summary>
        /// Needs Habitat to be set; the destination is any point the zone returns from inside
        /// itself.
        /// </summary>
        public void WalkToRandomPoint()
        {
            NavigationAgent.MoveToPoint(Habitat.GetPointInside());
        }

        public virtual void UpdateSqrDistanceToPlayer()
        {
            if (_player == null)
            {
                return;
            }

            // Squared distance avoids a square root; an offset of (3, 0, 4) gives 25.
            SqrDistanceToPlayer = (NavigationAgent.CachedTransform.position - _player.CachedTransform.position).sqrMagnitude;
        }

        /// <summary>
        /// Clears every trigger listed in AnimationStates before setting the new one, so an earlier
        /// queued trigger cannot fire after it. Subclasses fill AnimationStates, and it must be set
        /// before this is called.
        /// </summary>
        public void SetAnimationState(string animState)
        {
            foreach (string state in AnimationStates)
            {
                Animator.ResetTrigger(state);
            }

            Animator.SetTrigger(animState);
        }

        public void PlaySound(string soundName)
        {
            if (EntityAudioSource != null)
            {
                _gameManager.SoundManager.PlayWorldObjectSound(soundName, EntityAudioSource, false);
            }
        }
        #endregion

        #region PoolObject

        /// <summary>
        /// Enables the loot component, then rolls each DeadReward entry independently. Range(0,
        /// 100) yields 0 to 99, so Chance 30 passes 30 times in 100, Chance 100 always passes and
        /// Chance 0 never does. The integer Range excludes Max, so Amount 1..3 gives 1 or 2.
        /// Dictionary.Add throws if two passing entries share an ItemName.
        /// </summary>
        public void SetDeadReward()
        {
            _lootInventory.enabled = true;
            Dictionary<string, int> rewardToSet = new Dictionary<string, int>();

            foreach (ItemRewardModel item in BasicLifeFormTemplate.DeadReward)
            {
                if (UnityEngine.Random.Range(0, 100) < item.Chance)
                {
                    rewardToSet.Add(item.ItemName, UnityEngine.Random.Range(item.Amount.Min, item.Amount.Max));
                }
            }

            _lootInventory.SetReward(rewardToSet);
        }

        /// <summary>
        /// Pool release: hides the loot and stops ManualUpdate work.
        /// </summary>
        public void OnObjectPulled()
        {
            _lootInventory.enabled = false;
            _initialized = false;
        }

        /// <summary>
        /// Pool retrieval: restores full health from the template and zero worry; the loot stays
        /// disabled until the next death.
        /// </summary>
        public void OnObjectGetFromPull()
        {
            SetCurrentHp(GetMaxHp());
            CurrentWorry = 0f;
            _initialized = true;
        }
        #endregion

        #region IImTarget

        public Transform GetCachedTransform()
        {
            return NavigationAgent.CachedTransform;
        }

        /// <summary>
        /// Only a living animal takes damage, so hits on a body neither change health nor reach
        /// OnHit again. Damage is DamagePoints times damageCoeff, for example 20 × 1.5 = 30, and
        /// health may drop below zero; hitPos is not read here.
        /// </summary>
        public void Hit(Models.Items.ItemBase item, float damageCoeff, Vector3? hitPos = null)
        {
            if (CurrentHp > 0)
            {
                var damage = item.BaseProperties.DamagePoints * damageCoeff;
                CurrentHp -= damage;
                // Subclasses read CurrentHp after the subtraction to tell a killing blow from a
                // wound.
                OnHit(damage);
            }
        }

        protected virtual void OnHit(float damage)
        {
        }

        protected virtual void OnReachTarget(bool isStuck)
        {
        }

        public MaterialType GetMaterialType()
        {
            return MaterialType.Meat;
        }

        public float GetCurrentHp()
        {
            return CurrentHp;
        }

        public void SetCurrentHp(float hp)
        {
            CurrentHp = hp;
        }

        public void SetMaxHp(float newHp)
        {
        }

        public float GetMaxHp()
        {
            return BasicLifeFormTemplate.HealthPoints;
        }

        public bool NeedShowDamage()
        {
            return true;
        }

        public TemplateBase GetTemplate()
        {
            return null;
        }

        public bool IsAlive()
        {
            return CurrentHp > 0f;
        }

        /// <summary>
        /// Registers this GameObject with the player's auto-aim pool; this needs _player, which
        /// Init sets.
        /// </summary>
        public void AddToTargetsPool()
        {
            _player.PlayerAutoAimController.AddToPool(gameObject);
        }

        public void RemoveFromTargetsPool()
        {
            _player.PlayerAutoAimController.RemoveFromPool(gameObject);
        }
        #endregion
    }

    /// <summary>
    /// Loot container on an animal's body: it holds the rolled reward in its own inventory and
    /// opens that inventory in the player's interaction panel.
    /// </summary>
    public class BasicLifeFormInventory : MonoBehaviour, IBaseInteractive, IWorldHint
    {
        private Controllers.InventoryData.Inventory _inventory;
        private BasicLifeFormTemplate _basicLifeFormTemplate;

        #region IBaseInteractive

        /// <summary>
        /// Must run before SetReward or Use; each call replaces the inventory with a new one
        /// constructed with 10.
        /// </summary>
        public void Initialize(BasicLifeFormTemplate template)
        {
            _basicLifeFormTemplate = template;
            _inventory = new Controllers.InventoryData.Inventory(10);
        }

        /// <summary>
        /// Empties the inventory first, so a reused pooled body never keeps earlier loot. It adds
        /// one pack per entry, looked up by item name, and raises a single change notification at
        /// the end.
        /// </summary>
        public void SetReward(Dictionary<string, int> data)
        {
            InventoryData.InventoryController.Clear(_inventory);
            foreach (KeyValuePair<string, int> item in data)
            {
                Models.Items.ItemBase itemBaseBase = FactoryManager.ItemBasePool.GetItem(item.Key);
                InventoryData.InventoryController.AddItemsPack(_inventory, itemBaseBase, item.Value, false);
            }

            _inventory.NotifyChanged();
        }

        /// <summary>
        /// Ignores pvc and uses the level's current player. It writes this animal's name into the
        /// shared "animal_panel" view model before showing it, so the title follows the last body
        /// opened. Always returns true.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            var player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            PlayerCustomPanelDataModel customPanelView = ModelsManager.ModelsData.CustomPanelViews["animal_panel"];
            customPanelView.LocalizedTitle = _basicLifeFormTemplate.LifeFormNameLocalized;

            player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.ShowWithParams(
                new Dictionary<string, Object>
                {
                    {"custom_panel", "InventoryBoxPanel"},
                    {"inventory", _inventory},
                    {"custom_view_data", customPanelView},
                    {"panel_buttons_state", PlayerInventoryRightButtonBlockState.InventoryPanel}
                });
            return true;
        }
        #endregion

        #region IWorldHint

        public string GetHint()
        {
            // Empty while the component is disabled, so living animals show no hint; once
            // SetDeadReward enables it, the localized name appears.
            return !enabled ? string.Empty : Localization.Get(_basicLifeFormTemplate.LifeFormNameLocalized);
        }
        #endregion
    }
}
