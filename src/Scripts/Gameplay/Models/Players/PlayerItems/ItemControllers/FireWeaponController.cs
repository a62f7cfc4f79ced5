/*
 * Runs a hand-held firearm from selection through firing, reloading and aiming. Selecting the
 * weapon spawns its in-hand prefab, looks up the ammo item and publishes the magazine and
 * inventory ammo counts. Starting an attack makes _attackAction the player's current action. Its
 * attack-time callback fires one shot: sound, muzzle effect, a ray from the screen centre, damage,
 * a push, one round spent and wear. Its end callback either loops the attack animation for
 * automatic weapons or returns the hands to idle. Reload runs _reloadAction, and ReloadFinished
 * then moves rounds from the inventory into the magazine. Aiming tweens both cameras and the hands
 * to a per-weapon pose and restores the saved pose afterwards.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerInput;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.WeaponControllers;
using Assets.Scripts.graphics.Effects;
using Assets.Scripts.Models.Items;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
    public class FireWeaponController : BaseItemController
    {
        /////////////////////////////////////////////////
        // Fields
        /////////////////////////////////////////////////
        protected ItemBase _weaponItem;
        /// <summary>
        /// Same holder as SelectedItem, viewed as a firearm; it owns the magazine count that shots
        /// and reloads change.
        /// </summary>
        protected FireWeaponItemHolder _selectedFireWeapon;
        protected ItemBase _ammoItem;
        protected GunFireFxController _gunFireFxController;
        /// <summary>
        /// Both actions must be set before attack or reload runs. OnControllerDisable nulls them,
        /// so they must be assigned again after every disable.
        /// </summary>
        protected BasePlayerAction _attackAction;
        protected BasePlayerAction _reloadAction;
        protected Dictionary<string, AimData> _aimDict; // Локальный словарь для установки позиции рук при прицеливании 

        /// <summary>
        /// Local pose of the hands captured by AimOn; AimOff tweens back to it.
        /// </summary>
        private Vector3 _startPos;
        private Vector3 _startRot;
        /// <summary>
        /// Cached run state used to pick the Run or Normal hands animation after reloads and
        /// aiming.
        /// </summary>
        private bool _runMode;
        private bool _manualAimMode;

        /// <summary>
        /// Структура данных описывающая конкретный угол обзора для оружия
        /// </summary>
        protected struct AimData
        {
            public Vector3 TargetPosition;
            public Vector3 TargetRotation;
        }

        /////////////////////////////////////////////////
        // Methods
        /////////////////////////////////////////////////
        public FireWeaponController()
        {
            // Keys are weapon names compared against Names[0] in ManualAimChanged; each value is
            // the local position and Euler rotation the hands move to when aiming.
            _aimDict = new Dictionary<string, AimData>
            {
                {"ak47", new AimData {TargetPosition = new Vector3(-0.25683f, 1.57529f, -0.09736f), TargetRotation = new Vector3(-0.3392639f, 0.09086587f, -1.019928f)}},
                {"m16", new AimData {TargetPosition = new Vector3(-0.25701f, 1.56847f, -0.06096f), TargetRotation = new Vector3(-0.3399963f, 0.1344045f, -0.22995f)}},
                {"handmade_carabin", new AimData {TargetPosition = new Vector3(-0.2554f, 1.6203f, -0.1643f), TargetRotation = new Vector3(0.11f, 0.03000821f, -1.019958f)}},
                {"colt", new AimData {TargetPosition = new Vector3(-0.25683f, 1.57529f, -0.09736f), TargetRotation = new Vector3(-0.3392639f, 0.09086587f, -1.019928f)}},
                {"p90", new AimData {TargetPosition = new Vector3(-0.2283f, 1.4936f, -0.0969f), TargetRotation = new Vector3(-0.3392639f, 0.09085153f, -1.019928f)}}
            };
        }

        /// <summary>
        /// Hook for derived weapons, called at the end of OnControllerEnable because that override
        /// is sealed.
        /// </summary>
        protected virtual void OnFireWeaponEnable()
        {
        }

        protected virtual void OnFireWeaponDisable()
        {
        }

        /// <summary>
        /// Shows the gun-fire icon on the attack button and switches the HUD to weapon mode before
        /// the derived hook runs.
        /// </summary>
        protected sealed override void OnControllerEnable()
        {
            Player.PlayerUiController.GameScreenView.ActionButtons.AttackButton.IconSprite.spriteName =
                "ActionGunFire";
            Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Weapon");

            OnFireWeaponEnable();
        }

        protected sealed override void OnControllerDisable()
        {
            // Clears Cyclic so an automatic attack stops looping before the action references are
            // dropped.
            AttackStopped();
            _attackAction = null;
            _reloadAction.OnActionEnded = null;
            _reloadAction = null;
            // Detaches any attack or reload in progress from the player.
            Player.CurrentPlayerAction = null;
            // Aiming is undone so the cameras and hands return to their saved pose when the weapon
            // is put away.
            if (_manualAimMode)
            {
                AimOff();
                _manualAimMode = false;
            }

            OnFireWeaponDisable();
        }

        protected override void OnItemWasSelected(ItemHolder itemHolder)
        {
            _weaponItem = SelectedItem.Item;
            // Becomes null if the holder is not a FireWeaponItemHolder; every later magazine
            // access depends on this cast succeeding.
            _selectedFireWeapon = SelectedItem as FireWeaponItemHolder;

            // The scale-saving instantiate parents the gun under the hands' weapon placer.
            HandsController.InstantiatedWeapon =
                AssetResourcesManager.InstantiateFromReferenceScaleSaving(_weaponItem.PrefabsProperties.InHandPrefab, HandsController.WeaponPlacer);
            HandsController.SetAnimation(_runMode ? HandsAnimationType.Run : HandsAnimationType.Normal);
            _gunFireFxController = HandsController.InstantiatedWeapon.GetComponent<GunFireFxController>();
            // The ammo item is taken from the pool by the weapon's Ammo name; it is passed to Hit
            // as the projectile and to the ammo-change event.
            _ammoItem = FactoryManager.ItemBasePool.GetItem(_weaponItem.Weapon.FireWeaponsProperties.Ammo);
            //Оповещение об смене боезапаса. Стоит перенести его сюда, чтобы позволить создавать разные виды оружия на базе данного класса
            Player.PlayerEquipmentController.OnAmmoChange?.Invoke(_weaponItem, _selectedFireWeapon.AmmoAmount,
                Player.InventoryController.PlayerInventory.GetAmountResourceByName(
                    _weaponItem.Weapon.FireWeaponsProperties.Ammo), _ammoItem);
        }

        public sealed override void AttackStarted()
        {
            // An empty magazine only plays the empty sound and never starts the attack action.
            if (_selectedFireWeapon.AmmoAmount == 0)
            {
                GameManager.SoundManager.PlayGameFxForced(_weaponItem.Weapon.FireWeaponsProperties.EmptySound, 0.0f, 1.0f, false);
                return;
            }

            // Removing the handlers before adding them keeps repeated presses from subscribing
            // them twice, which would fire two shots per attack time.
            _attackAction.OnActionEnded -= OnAttackActionEnded;
            _attackAction.OnAttackTime -= OnAttack;
            _attackAction.OnActionEnded += OnAttackActionEnded;
            _attackAction.OnAttackTime += OnAttack;

            Player.CurrentPlayerAction = _attackAction;
            // Weapons whose first name contains ak47, m16 or p90 fire continuously while held;
            // others, such as colt or handmade_carabin, fire once per press.
            _attackAction.Cyclic =
                _weaponItem.Names[0]
                    .Contains("ak47") || //Круговая атака
                _weaponItem.Names[0].Contains("m16") ||
                _weaponItem.Names[0].Contains("p90");
            // Reset restarts the action's timing, so each press begins a fresh attack cycle.
            _attackAction.Reset();
            //Запускаем анимацию захвата кадора
            HandsController.SetAnimation(HandsAnimationType.Attack);
        }

        /// <summary>
        /// Called each time the attack action finishes one cycle.
        /// </summary>
        private void OnAttackActionEnded()
        {
            if (_attackAction.Cyclic)
            {
                //Круговая атака
                HandsController.SetAnimation(HandsAnimationType.Attack);
            }
            else
            {
                //Одиничная атака
                _attackAction.OnActionEnded = null;
                // Clearing the delegates here and in OnControllerDisable means a stale action
                // cannot call back into this controller.
                _attackAction.OnAttackTime = null;
                Player.CurrentPlayerAction = null;
                // After a single shot the hands return to Aim when aiming, and otherwise to Run or
                // Normal, using the movement controller's current run state.
                if (_manualAimMode)
                    HandsController.SetAnimation(HandsAnimationType.Aim);
                else
                    HandsController.SetAnimation(Player.PlayerMovementController.RunMode
                        ? HandsAnimationType.Run
                        : HandsAnimationType.Normal);
            }
        }

        public override void AttackStopped()
        {
            // Only stops the loop; the cycle already running still ends, and OnAttackActionEnded
            // then takes the single-shot branch and detaches.
            _attackAction.Cyclic = false;
        }

        private void OnAttack()
        {
            var itemProps = _weaponItem.Weapon.FireWeaponsProperties;
            var currentAmmo = _selectedFireWeapon.AmmoAmount;
            // The magazine can run dry during an automatic burst. This branch plays the empty
            // sound and ends the loop after the current cycle.
            if (currentAmmo == 0)
            {
                GameManager.SoundManager.PlayGameFxForced(itemProps.EmptySound, 0.0f, 1.0f, false);
                AttackStopped();
            }
            else
            {
                GameManager.SoundManager.PlayGameFxForced(itemProps.ShotSound, 0.0f, 1f, false);
                //Запускаем эффект выстрела 
                _gunFireFxController.MakeShotEffect();

                //Расчитываем попадания из камеры
                var camRay = PlayerCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
                RaycastHit hit;

                // Range comes from the first entry of the weapon's Upgrades.
                if (Player.WorldInteractionController.RaycastIgnorePlayer(camRay, out hit,
                    itemProps.Upgrades[0].ShootRange))
                {
                    ShowHitVfx(hit);

                    // Objects without an IHitable component are not damaged but still get the hit
                    // effect and any push.
                    hit.collider.gameObject.GetComponent<IHitable>()
                        ?.Hit(_ammoItem, 1f);

                    //Толкаем ригидбоди, если там что-то есть
                    var rb = hit.collider.gameObject.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        // A fixed impulse of 10 along the ray direction, whatever the weapon.
                        rb.AddForce(camRay.direction.normalized * 10f, ForceMode.Impulse);
                    }
                }

                //Вычитаем количество патронов из магазина
                _selectedFireWeapon.AmmoAmount--;

                //Обновляем HUD отображение боезапаса
                Player.PlayerEquipmentController.OnAmmoChange?.Invoke(_weaponItem, _selectedFireWeapon.AmmoAmount,
                    Player.InventoryController.PlayerInventory.GetAmountResourceByName(itemProps.Ammo), _ammoItem);
                // Wear is applied on every shot fired, whether or not the ray hit anything.
                UpdateItemConditionOnHit();
            }
        }

        private void UpdateItemConditionOnHit()
        {
            // Unbreakable weapons never lose condition.
            if (_weaponItem != null && _weaponItem.ConditionProperties.IsBreakable)
            {
                //Понижаем состояние вооружения
                SelectedItem.Condition -= _weaponItem.ConditionProperties.SelfdestroyPoints /
                                          _weaponItem.ConditionProperties.MaxConditionPoints;
                // Clamps at zero so one shot cannot push the condition below the empty value.
                if (SelectedItem.Condition < 0) SelectedItem.Condition = 0.0f;
                //Обновляем состояние loot пока оружие в руках
                Player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();
                // Disarms at 0.05 rather than zero. For example, with a per-shot wear of 0.01, a
                // condition of 0.06 drops to 0.05 and the weapon leaves the hands.
                if (SelectedItem.Condition <= 0.05)
                {
                    //Либо вырубаем оружие из руки, так как оно полностью уничтожено
                    Player.PlayerEquipmentController.SetEmptyHands();
                }
            }
        }

        public override void ReloadClicked()
        {
            // Reload starts only if the inventory holds at least one round of this weapon's ammo.
            if (Player.InventoryController.PlayerInventory
                    .GetAmountResourceByName(_weaponItem.Weapon.FireWeaponsProperties.Ammo) != 0)
            {
                if (_manualAimMode)
                {
                    // When aiming, the reload begins only after the AimOff rotation tween
                    // finishes, 0.2 s later.
                    AimOff(() =>
                    {
                        Player.CurrentPlayerAction = _reloadAction;
                        _reloadAction.Cyclic = false;
                        _reloadAction.Reset();
                        HandsController.SetAnimation(HandsAnimationType.Reload);
                        GameManager.SoundManager.PlayGameFx(
                            _weaponItem.Weapon.FireWeaponsProperties.ReloadSound, 0);
                    });
                }
                else
                {
                    Player.CurrentPlayerAction = _reloadAction;
                    _reloadAction.Cyclic = false;
                    _reloadAction.Reset();
                    HandsController.SetAnimation(HandsAnimationType.Reload);
                    GameManager.SoundManager.PlayGameFx(
                        _weaponItem.Weapon.FireWeaponsProperties.ReloadSound, 0);
                }
            }
        }

        public override void ReloadFinished()
        {
            // Ends the reload action before rounds are moved.
            Player.CurrentPlayerAction = null;
            HandsController.SetAnimation(_runMode ? HandsAnimationType.Run : HandsAnimationType.Normal);

            var itemProps = _weaponItem.Weapon.FireWeaponsProperties;
            // Rounds needed to fill the magazine. A full magazine returns early without updating
            // the HUD.
            var ammo = itemProps.MaxAmmo - _selectedFireWeapon.AmmoAmount;
            if (ammo == 0) return;
            var resourceAmount = Player.InventoryController.PlayerInventory
                .GetAmountResourceByName(itemProps.Ammo);
            if (resourceAmount == 0) return;
            // Moves the smaller of need and stock. Example: with MaxAmmo 30 and 12 loaded, 18 are
            // needed; a stock of 50 gives 30 loaded and 32 left, while a stock of 10 gives 22
            // loaded and 0 left. Equal amounts take the else branch with the same result.
            if (ammo < resourceAmount)
            {
                _selectedFireWeapon.AmmoAmount += ammo;
                Player.InventoryController.PlayerInventory.RemoveAmountResourceByName(itemProps.Ammo, ammo);
            }
            else
            {
                _selectedFireWeapon.AmmoAmount += resourceAmount;
                Player.InventoryController.PlayerInventory.RemoveAmountResourceByName(itemProps.Ammo,
                    resourceAmount);
            }

            //Обновляем HUD отображение боезапаса
            Player.PlayerEquipmentController.OnAmmoChange?.Invoke(_weaponItem, _selectedFireWeapon.AmmoAmount,
                Player.InventoryController.PlayerInventory.GetAmountResourceByName(itemProps.Ammo), _ammoItem);

            // Refreshes the quick slots after the inventory change.
            Player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();
        }

        /// <summary>
        /// Данный метод выполняется при интеракциях игрока с различными объектамии пытается разворотом камеры и сдвигом
        /// устновить позицию взгляда на рестикл для более удобного прицела
        /// </summary>
        public override void ManualAimChanged(bool manualAimMode)
        {
            // Stored first, so OnControllerDisable, OnRunModeChanged and ReloadClicked see the new
            // aiming state.
            _manualAimMode = manualAimMode;
            // If Names[0] is not a key in _aimDict, the dictionary indexer throws
            // KeyNotFoundException.
            if (manualAimMode)
                AimOn(_aimDict[_weaponItem.Names[0]]);
            else
                AimOff();
        }

        /// <summary>
        /// Включает экранный режим диспользования оруужия
        /// </summary>
        protected void AimOn(AimData aimData, TweenCallback onComplete = null)
        {
            // Overwrites the saved pose on every call, so AimOff returns to the pose the hands had
            // when this AimOn started.
            _startPos = HandsController.transform.localPosition;
            _startRot = HandsController.transform.localEulerAngles;

            var seq = DOTween.Sequence();
            // All four 0.2 s tweens are joined, so the camera zoom, the hands' move and the hands'
            // rotation run together.
            seq.Join(PlayerHandsCamera.DOFieldOfView(32, 0.2f).SetEase(Ease.InOutCubic));
            seq.Join(PlayerCamera.DOFieldOfView(32, 0.2f).SetEase(Ease.InOutCubic));
            // When the move finishes, the hands switch to the Aim animation and the crosshair is
            // hidden.
            seq.Join(HandsController.transform.DOLocalMove(aimData.TargetPosition, 0.2f).SetEase(Ease.InOutCubic)
                .OnComplete(() =>
                {
                    HandsController.SetAnimation(HandsAnimationType.Aim);
                    Player.PlayerUiController.GameScreenView.CrosshairView.Disable(false);
                }));
            // onComplete is tied to the rotation tween, the last one joined.
            seq.Join(HandsController.transform.DOLocalRotate(aimData.TargetRotation, 0.2f).SetEase(Ease.InOutCubic)
                .OnComplete(onComplete));
        }

        /// <summary>
        /// Выключает экранного режима диспользования оруужия
        /// </summary>
        protected void AimOff(TweenCallback onComplete = null)
        {
            // Separate tweens rather than a sequence; both cameras return to a 60 degree field of
            // view.
            PlayerHandsCamera.DOFieldOfView(60f, 0.2f).SetEase(Ease.InOutCubic);
            PlayerCamera.DOFieldOfView(60f, 0.2f).SetEase(Ease.InOutCubic);
            HandsController.transform.DOLocalMove(_startPos, 0.2f).SetEase(Ease.InOutCubic).OnComplete(() =>
            {
                // Clears the equipment controller's aiming flag only after the hands reach their
                // saved position.
                Player.PlayerEquipmentController.ManualAimMode = false;
                Player.PlayerUiController.GameScreenView.CrosshairView.Enable();
                HandsController.SetAnimation(_runMode ? HandsAnimationType.Run : HandsAnimationType.Normal);
            });
            // Callers such as ReloadClicked and OnRunModeChanged use this callback to run their
            // step once the hands are back.
            HandsController.transform.DOLocalRotate(_startRot, 0.2f).SetEase(Ease.InOutCubic)
                .OnComplete(onComplete);
        }

        /// <summary>
        /// При переключении режима беги ли ходьбы для персонажа, провоцирует анимацию рук персонажа
        /// </summary>
        /// <param name="runMode"></param>
        public override void OnRunModeChanged(bool runMode)
        {
            // Cached even while aiming, so the Run or Normal choice made after AimOff matches the
            // new mode.
            _runMode = runMode;
            if (_manualAimMode)
            {
                AimOff(() =>
                {
                    // Attack and Reload animations are not interrupted. When aiming, this is
                    // checked only after the 0.2 s AimOff finishes.
                    if (HandsController.LastAnimationType != HandsAnimationType.Attack &&
                        HandsController.LastAnimationType != HandsAnimationType.Reload)
                        HandsController.SetAnimation(runMode ? HandsAnimationType.Run : HandsAnimationType.Normal);
                });
            }
            else if (HandsController.LastAnimationType != HandsAnimationType.Attack &&
                     HandsController.LastAnimationType != HandsAnimationType.Reload)
                HandsController.SetAnimation(runMode ? HandsAnimationType.Run : HandsAnimationType.Normal);
        }

        private void ShowHitVfx(RaycastHit hit)
        {
            // The graphics preset can turn off hit particles completely.
            if (!_settingsManager.CurrentPreset.GraphicsSettings.ShowHitParticles) return;

            // A particle is reused from the pool when one is available, then placed at the hit
            // point and faced along the surface normal.
            var particle = GetVfx("BulletHitVfx");
            particle.transform.position = hit.point;
            particle.transform.forward = hit.normal;
            particle.Play();
        }

        private PoolableParticleController GetVfx(string prefab)
        {
            var p = _poolController.Pop(prefab);
            // Pop returning null is treated as an empty pool, and a new instance is created
            // instead.
            if (p == null) return CreateVfx(prefab);
            return p.GetCachedTransform().GetComponent<PoolableParticleController>();
        }

        private PoolableParticleController CreateVfx(string prefabName)
        {
            var pref = AssetResourcesManager.InstantiateFromReference(prefabName);
            var par = pref.GetComponent<PoolableParticleController>();
            // Initialized with the same prefab name that is used as the pool key in GetVfx.
            par.Initialize(prefabName);
            return par;
        }
    }
}
