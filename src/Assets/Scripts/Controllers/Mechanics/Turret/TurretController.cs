/*
 * Runs a placeable turret that takes ammo from a one-slot inventory, picks targets from a child
 * TargetFinder using four category toggles, turns its tower and gun with DOTween tweens, and
 * shoots targets it can see by raycast, spending one round per shot. A three-value state (NoAmmo,
 * Patrol, Attack) drives Update, and UpdateTurretState resets the shared timer and lamp colours on
 * every switch. Initialize (new turret) or SetModel (loaded turret) must run first; both end in
 * InitMainData, which wires the event handlers and sets _initialized. Use opens a panel whose
 * callbacks change the target toggles or apply an upgrade item placed in the same ammo slot, and
 * GetModel saves the toggles, the inventory and the upgrade level.
 */
using System.Collections.Generic;
using Controllers.InventoryData;
using Controllers.Target;
using Controllers.World.Base;
using DG.Tweening;
using Models;
using Models.GameSettings;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UI.GameUi.Mechanics;
using UnityEngine;

namespace Controllers.Mechanics.Turret
{
    public class TurretController : GameObjectIndependentComponent, IBaseInteractive
    {

        public enum TurretState
        {
            NoAmmo = 0,
            Patrol = 1,
            Attack = 2
        }

        /// <summary>
        /// The four toggles are kept in a fixed order (animal, predator, humanoid, enemy humanoid),
        /// the same as the target_settings array sent to the panel and the positions 0 to 3 handled
        /// in OnTargetSettingsChangedAction.
        /// </summary>
        public bool KillAnimal;
        public bool KillPredatorAnimal;
        public bool KillHumanoid;
        public bool KillEnemyHumanoid;
        public Transform TowerTransform;
        public Transform GunTransform;
        public Transform LaserStartPoint;
        public AudioSource FireAudioSource;
        public ParticleSystem Fire;
        public Renderer StatusLampRenderer;
        public SphereCollider TriggerCollider;
        /// <summary>
        /// Has a single slot that holds either ammo or an upgrade item, since OnUpgradeAction and
        /// CheckForUpdate both read slot 0.
        /// </summary>
        public Inventory AmmoInventory { get; set; }

        TargetFinder _targetFinder;
        Animator _animator;
        Collider _mainCollider;
        LineRenderer _laserBeam;

        ItemBase _item;
        ItemBase _ammoItem;
        UpgradeLevelData _currentUpgradeLevelData;

        TurretState _currentState;
        /// <summary>
        /// Countdown shared by both active states: in Patrol it is the random 3 to 5 second delay
        /// between re-aims, in Attack the AttackTime between shots. UpdateTurretState sets it to
        /// zero so the new state acts on the very next frame.
        /// </summary>
        float _timer;

        ImTarget _currentTarget;

        private TurretPanel _panel;
        protected ObjectPoolController _poolController;
        protected SettingsManager _settingsManager;
        
        bool _initialized;

        const int AMMO_INV_SLOTS_AMOUNT = 1;

        /// <summary>
        /// Reads AmmoInventory and _currentUpgradeLevelData, so Initialize or SetModel must have
        /// run before saving.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            var retval = new TurretSaveModelComponent();
            
            retval.KillAnimalProperty = KillAnimal;
            retval.KillPredatorAnimalProperty = KillPredatorAnimal;
            retval.KillHumanoidProperty = KillHumanoid;
            retval.KillEnemyHumanoidProperty = KillEnemyHumanoid;
            retval.AmmoInventorySaveModel = AmmoInventory.GetInventoryBaseSaveModel();
            retval.CurrentUpgradeLevel = _currentUpgradeLevelData.Level;
            
            return retval;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // When the save has no turret component, nothing is set and _initialized stays false,
            // so Update does nothing for this turret.
            var component = saveModel.GetComponentByType(TurretSaveModelComponent.StringName);
            if (component != null)
            {
                var model = (TurretSaveModelComponent) component;

                _item = FactoryManager.ItemBasePool.GetItem(saveModel.TemplateName);

                KillAnimal = model.KillAnimalProperty;
                KillPredatorAnimal = model.KillPredatorAnimalProperty;
                KillHumanoid = model.KillHumanoidProperty;
                KillEnemyHumanoid = model.KillEnemyHumanoidProperty;
                AmmoInventory = InventoryController.OptimizeInventory(
                    new Inventory(model.AmmoInventorySaveModel),
                    AMMO_INV_SLOTS_AMOUNT);

                // The saved level is used directly as an index into Upgrades, so level 0 is the
                // base entry that Initialize also uses, and a saved level of 2 loads Upgrades[2].
                _currentUpgradeLevelData = _item.Weapon.FireWeaponsProperties.Upgrades[model.CurrentUpgradeLevel];

                InitMainData();
            }
        }

        public override void Initialize(TemplateBase item)
        {
            _item = item as ItemBase;

            AmmoInventory = new Inventory(AMMO_INV_SLOTS_AMOUNT);

            _currentUpgradeLevelData = _item.Weapon.FireWeaponsProperties.Upgrades[0];

            // A new turret starts by shooting animals and predators only; both humanoid toggles
            // keep their default of false.
            KillAnimal = true;
            KillPredatorAnimal = true;

            InitMainData();
        }

        void InitMainData()
        {
            // The pool controller and settings manager are only needed later by ShowHitVfx when
            // drawing hit effects.
            _poolController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController;
            _settingsManager = GameManager.Instance.DataManager.ResourcesManager.SettingsManager;
            
            _ammoItem = FactoryManager.ItemBasePool.GetItem(_item.Weapon.FireWeaponsProperties.Ammo);

            _animator = GetComponent<Animator>();
            _targetFinder = GetComponentInChildren<TargetFinder>();
            _targetFinder.OnTargetsListChanged += OnTargetListChanged;

            _mainCollider = GetComponent<Collider>();

            // PrepareLine must run before UpdateTurretState, which disables _laserBeam.
            PrepareLine();

            // Needs _animator, assigned above, because it sets the animator speed.
            UpdateTurretStats();

            AmmoInventory.OnChange += OnAmmoInventoryChanged;
            // A turret never starts in Attack; with ammo it patrols, and because UpdateTurretState
            // zeroes the timer, its first patrol step and target search happen on the next frame.
            _currentState = AmmoInventory.GetAmountResource(_ammoItem) <= 0
                ? TurretState.NoAmmo
                : TurretState.Patrol;

            UpdateTurretState();
            
            // Set last so Update skips every frame until all references and handlers are in place.
            _initialized = true;
        }

        void Update()
        {
            if (!_initialized)
            {
                return;
            }
            
            if (_currentState == TurretState.Patrol) //Турель патрулирует
            {
                _timer -= Time.deltaTime;
                if (_timer <= 0)
                {
                    // Each patrol step picks a fresh delay, starts a 3 second turn toward a random
                    // point and then looks for a target.
                    _timer = Random.Range(3f, 5f);
                    LookAt(GetRandomPointInPatrolZone(), 3f);
                    FindNewTarget();
                }
            }
            else if (_currentState == TurretState.Attack) //Турель атакует
            {
                // A lost or dead target sends control to FindNewTarget, which either locks onto
                // another target or falls back to Patrol.
                if (_currentTarget == null || !_currentTarget.IsAlive())
                {
                    FindNewTarget();
                    return;
                }

                _timer -= Time.deltaTime;
                if (_timer <= 0)
                {
                    // Shots are attempted once per AttackTime; with AttackTime 0.5 the turret
                    // tries twice a second. When LookAt reports the tower is not yet within 15
                    // degrees, firing visuals are turned off and the next interval tries again
                    // while the tween keeps turning.
                    _timer = _currentUpgradeLevelData.AttackTime;
                    if (LookAt(_currentTarget.CachedTransform.position))
                    {
                        AttackTarget();
                    }
                    else
                    {
                        _animator.SetBool("Fire", false);
                        _laserBeam.enabled = false;
                    }
                }
            }

            // Between shots the beam is redrawn every frame from the gun to the target, and hidden
            // as soon as the turret leaves Attack or loses its target.
            if (_laserBeam != null && _laserBeam.enabled)
            {
                if (_currentState != TurretState.Attack || _currentTarget == null)
                {
                    _laserBeam.enabled = false;
                }
                else
                {
                    _laserBeam.SetPosition(0, LaserStartPoint.position);
                    _laserBeam.SetPosition(1, _currentTarget.CachedTransform.position);
                }
            }
        }

        void OnDestroy()
        {
            if (_targetFinder != null && _targetFinder.OnTargetsListChanged != null)
                _targetFinder.OnTargetsListChanged -= OnTargetListChanged;

            if (AmmoInventory.OnChange != null)
                AmmoInventory.OnChange -= OnAmmoInventoryChanged;

            if (_panel)
            {
                if (_panel.OnTargetSettingsChangedAction != null)
                    _panel.OnTargetSettingsChangedAction -= OnTargetSettingsChangedAction;
                if (_panel.OnUpgradeAction != null)
                    _panel.OnUpgradeAction -= OnUpgradeAction;
            }
        }

        /// <summary>
        /// The passed controller is not used; the panel opens on the level's player, and the method
        /// returns true whether or not a TurretPanel came back.
        /// </summary>
        public bool Use(Characters.PlayerControllers.PlayerViewController pvc = null)
        {
            var playerViewController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            _panel = playerViewController.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel
                .ShowWithParams(new Dictionary<string, object>()
                {
                    {"custom_panel", "TurretPanel"},
                    {"inventory", AmmoInventory},
                    {
                        "custom_view_data",
                        Controllers.MainManagers.ModelsManager.ModelsData.CustomPanelViews[
                            "turret_panel"]
                    },
                    {"target_settings", new[] {KillAnimal, KillPredatorAnimal, KillHumanoid, KillEnemyHumanoid}}
                }) as TurretPanel;

            if (_panel != null)
            {
                // Sets the upgrade button's visibility for whatever is already in the slot before
                // the panel's actions are hooked up.
                CheckForUpdate();
                _panel.OnTargetSettingsChangedAction += OnTargetSettingsChangedAction;
                _panel.OnUpgradeAction += OnUpgradeAction;
            }

            return true;
        }

        /// <summary>
        /// A shot needs at least one round and a clear ray whose first hit is the target itself; if
        /// either fails, nothing happens and no ammo is spent. A shot hits the target once with the
        /// ammo item, shows a hit effect and removes one round by the ammo item's first name.
        /// </summary>
        void AttackTarget()
        {
            if (AmmoInventory.GetAmountResource(_ammoItem) > 0)
            {
                if (IsSeeTarget(_currentTarget.CachedTransform,
                    _currentTarget.CachedTransform.position - GunTransform.position, out var hit))
                {
                    _laserBeam.enabled = true;
                    _animator.SetBool("Fire", true);
                    
                    Fire.Play();
                    SoundManager.Instance.PlayWorldObjectSound(
                        _item.Weapon.FireWeaponsProperties.ShotSound,
                        FireAudioSource);
                    
                    _currentTarget.Hitable.Hit(_ammoItem, 1);
                    
                    // Meat surfaces get the blood effect; every other material gets the plain
                    // bullet hit effect.
                    ShowHitVfx(hit, _currentTarget.Hitable.GetMaterialType() == MaterialType.Meat);
                    InventoryController.RemoveAmountResourceByName(AmmoInventory, _ammoItem.Names[0], 1);
                }
            }
        }

        /// <summary>
        /// Picks a point on a sphere of radius 3 around the gun, with y made non-negative so the
        /// gun only sweeps the upper half; a random direction of (0, -3, 0) becomes (0, 3, 0),
        /// straight up.
        /// </summary>
        Vector3 GetRandomPointInPatrolZone()
        {
            var position = Random.onUnitSphere * 3;
            position.y = Mathf.Abs(position.y);
            position += GunTransform.position;
            return position;
        }

        /// <summary>
        /// Pitches the gun by the angle between world up and the direction minus 90 degrees, so a
        /// level target gives 0 and a point straight above gives -90. The tower yaw comes from the
        /// flattened direction measured from the +X axis and is written to the tower's local z,
        /// both tweened over time seconds.
        /// </summary>
        bool LookAt(Vector3 point, float time = 1)
        {
            point -= GunTransform.position;
            GunTransform.DOLocalRotate(
                new Vector3(
                    GunTransform.localRotation.x, Vector3.Angle(Vector3.up, point) - 90f, GunTransform.localRotation.z),
                time);
            point.y = 0;

            var q = Quaternion.FromToRotation(Vector3.right, point);
            var zRotation = q.eulerAngles.y;

            TowerTransform.DOLocalRotate(
                new Vector3(
                    TowerTransform.localRotation.x, TowerTransform.localRotation.y, zRotation),
                time);
            // Compares the tower's rotation as it is now, before the new tween has moved it, with
            // the goal angle; so the first call toward a new target usually returns false and
            // shooting waits until the tower has turned close enough.
            return Mathf.Abs(Mathf.DeltaAngle(TowerTransform.localRotation.eulerAngles.z, zRotation)) < 15f;
        }

        bool IsSeeTarget(Transform target, Vector3 dirToTarget, out RaycastHit hitInfo)
        {
            // The turret's own collider is switched off for the cast so the ray cannot stop on the
            // turret, then switched back on. The ray has no length limit, and the result is true
            // only when the first thing hit is the target's own transform.
            _mainCollider.enabled = false;
            var result = Physics.Raycast(new Ray(GunTransform.position, dirToTarget), out hitInfo) &&
                         hitInfo.transform == target;
            _mainCollider.enabled = true;

            return result;
        }

        /// <summary>
        /// Takes the first target in the finder's list that is allowed by the toggles and visible;
        /// list order, not distance, decides.
        /// </summary>
        void FindNewTarget()
        {
            _targetFinder.RemoveNullObjects();
            foreach (var target in _targetFinder.AvailableTargets)
            {
                if (IsTargetToKill(target) &&
                    IsSeeTarget(target.CachedTransform, target.CachedTransform.position - GunTransform.position,
                        out var hitInfo))
                {
                    _currentTarget = target;
                    _currentState = TurretState.Attack;

                    UpdateTurretState();

                    return;
                }
            }

            //Не нашел новой цели
            if (_currentState != TurretState.Patrol)
            {
                _currentState = TurretState.Patrol;
                UpdateTurretState();
            }
        }

        /// <summary>
        /// Newly added targets are only considered while patrolling, so a turret in Attack keeps
        /// its target even if a new one appears. A removal only matters when it is the current
        /// target, which drops the turret back to Patrol.
        /// </summary>
        void OnTargetListChanged(ImTarget target, bool isAdded)
        {
            if (_currentState == TurretState.Patrol && isAdded && IsTargetToKill(target)
                                                    && IsSeeTarget(target.CachedTransform,
                                                        target.CachedTransform.position - GunTransform.position,
                                                        out var hitInfo))
            {
                _currentState = TurretState.Attack;
                _currentTarget = target;
                UpdateTurretState();
            }
            else
            {
                if (_currentState == TurretState.Attack && !isAdded && target == _currentTarget)
                {
                    _currentState = TurretState.Patrol;
                    _currentTarget = null;
                    UpdateTurretState();
                }
            }
        }

        /// <summary>
        /// Keeps the state in step with the ammo count: NoAmmo becomes Patrol once any round
        /// arrives, and any other state becomes NoAmmo when the count reaches zero. The upgrade
        /// button is refreshed first whenever a panel has been opened.
        /// </summary>
        void OnAmmoInventoryChanged()
        {
            if (_panel != null)
            {
                CheckForUpdate();
            }

            if (_currentState == TurretState.NoAmmo && AmmoInventory.GetAmountResource(_ammoItem) > 0)
            {
                _currentState = TurretState.Patrol;
                UpdateTurretState();
            }
            else if (_currentState != TurretState.NoAmmo && AmmoInventory.GetAmountResource(_ammoItem) == 0)
            {
                _currentState = TurretState.NoAmmo;
                UpdateTurretState();
            }
        }

        /// <summary>
        /// Applies the item in slot 0 only if it upgrades this turret's template and is exactly one
        /// level above the current one; at level 1 a level 2 item loads Upgrades[2] and is removed,
        /// while a level 3 item is ignored. The condition matches CheckForUpdate, so the button is
        /// only shown when this would succeed.
        /// </summary>
        void OnUpgradeAction()
        {
            var itemHolder = AmmoInventory.GetItemHolderAtSlotIndex(0);
            if (itemHolder != ItemHolder.ItemHolderNull && itemHolder.Item.UpgradeProperties.Initialized)
            {
                if (_item.Equals(itemHolder.Item.UpgradeProperties.ItemToUpgrade) &&
                    itemHolder.Item.UpgradeProperties.UpgradeLevel - _currentUpgradeLevelData.Level == 1)
                {
                    _currentUpgradeLevelData =
                        _item.Weapon.FireWeaponsProperties.Upgrades[itemHolder.Item.UpgradeProperties.UpgradeLevel];
                    UpdateTurretStats();

                    InventoryController.Remove(AmmoInventory, 0, true);
                }
            }
        }

        /// <summary>
        /// An unknown position changes no toggle but still triggers the re-search below.
        /// </summary>
        void OnTargetSettingsChangedAction(int position, bool state)
        {
            switch (position)
            {
                case 0:
                    KillAnimal = state;
                    break;
                case 1:
                    KillPredatorAnimal = state;
                    break;
                case 2:
                    KillHumanoid = state;
                    break;
                case 3:
                    KillEnemyHumanoid = state;
                    break;
            }

            // Drops the current target and searches again so new toggles take effect at once; if
            // nothing qualifies, FindNewTarget returns the turret to Patrol.
            if (_currentState != TurretState.NoAmmo)
            {
                _currentTarget = null;
                FindNewTarget();
            }
        }

        bool IsTargetToKill(ImTarget target)
        {
            // Since && binds tighter than ||, each toggle is paired with its own category, and a
            // target qualifies when any one pair matches.
            return KillAnimal && target.Animal || KillPredatorAnimal && target.PredatorAnimal ||
                   KillHumanoid && target.Humanoid || KillEnemyHumanoid && target.EnemyHumanoid;
        }

        /// <summary>
        /// Builds the red 0.025-wide laser as a child object and leaves it hidden until
        /// AttackTarget shows it.
        /// </summary>
        void PrepareLine()
        {
            var go = AssetResourcesManager.CreateEmptyGameObject("TurretLaser", transform);
            _laserBeam = go.AddComponent<LineRenderer>();
            _laserBeam.material = new Material(Shader.Find("Particles/Additive"));
            _laserBeam.startColor = _laserBeam.endColor = Color.red;
            _laserBeam.startWidth = _laserBeam.endWidth = 0.025f;
            _laserBeam.enabled = false;
        }

        /// <summary>
        /// Lamp materials 1 and 2 show the state: yellow and green for NoAmmo, green and green for
        /// Patrol, green and red for Attack, so the renderer needs at least three materials. Attack
        /// leaves the beam and fire animation to AttackTarget.
        /// </summary>
        void UpdateTurretState()
        {
            _timer = 0;
            if (_currentState == TurretState.NoAmmo)
            {
                _laserBeam.enabled = false;
                _animator.SetBool("Fire", false);
                StatusLampRenderer.materials[1].color = Color.yellow;
                StatusLampRenderer.materials[2].color = Color.green;
            }
            else if (_currentState == TurretState.Patrol)
            {
                _laserBeam.enabled = false;
                _animator.SetBool("Fire", false);
                StatusLampRenderer.materials[1].color = Color.green;
                StatusLampRenderer.materials[2].color = Color.green;
            }
            else if (_currentState == TurretState.Attack)
            {
                StatusLampRenderer.materials[1].color = Color.green;
                StatusLampRenderer.materials[2].color = Color.red;
            }
        }

        void CheckForUpdate()
        {
            var itemHolder = AmmoInventory.GetItemHolderAtSlotIndex(0);
            _panel.UpdateVisibleUpgradeButton(itemHolder != ItemHolder.ItemHolderNull &&
                                              itemHolder.Item.UpgradeProperties.Initialized &&
                                              _item.Equals(itemHolder.Item.UpgradeProperties.ItemToUpgrade) &&
                                              itemHolder.Item.UpgradeProperties.UpgradeLevel -
                                              _currentUpgradeLevelData.Level == 1);
        }

        void UpdateTurretStats()
        {
            // Animator speed is the inverse of the shot interval, so an AttackTime of 0.5 plays
            // the animations at double speed. The trigger sphere's radius is set to the level's
            // shoot range.
            _animator.speed = 1f / _currentUpgradeLevelData.AttackTime;
            TriggerCollider.radius = _currentUpgradeLevelData.ShootRange;
        }

        /// <summary>
        /// Does nothing when hit particles are off in the current graphics preset; otherwise the
        /// effect is placed at the hit point, facing along the surface normal.
        /// </summary>
        void ShowHitVfx(RaycastHit hit, bool isMeat = false)
        {
            if (!_settingsManager.CurrentPreset.GraphicsSettings.ShowHitParticles)
            {
                return;
            }

            var vfx = GetVfx(isMeat ? "BulletBloodHitVfx" : "BulletHitVfx");
            vfx.transform.position = hit.point;
            vfx.transform.forward = hit.normal;
            vfx.Play();
        }
        
        PoolableParticleController GetVfx(string prefab)
        {
            // An empty pool returns null, in which case a new effect is created from the prefab
            // and initialized with the prefab name.
            var obj = _poolController.Pop(prefab);
            return obj == null ? CreateVfx(prefab) : obj.GetCachedTransform().GetComponent<PoolableParticleController>();
        }

        PoolableParticleController CreateVfx(string prefabName)
        {
            var effectPrefab = AssetResourcesManager.InstantiateFromReference(prefabName);
            var controller = effectPrefab.GetComponent<PoolableParticleController>();
            controller.Initialize(prefabName, null);
            return controller;
        }
    }
}
