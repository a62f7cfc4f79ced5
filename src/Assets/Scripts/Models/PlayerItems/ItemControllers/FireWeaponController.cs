/*
 * Runs a firearm held in the player's hands: it handles firing, reloading, aiming and the hands'
 * animations. On enable, the subclass hook runs, the attack and reload actions are initialized,
 * and the hands' resting local pose is recorded. Selecting an item spawns the in-hand model, looks
 * up the ammo item, reports ammo counts and sets the auto-aim range. AttackStarted hooks OnAttack
 * and AttackActionEndedHandler onto the attack action. Each attack time casts a ray, applies the
 * hit, spends a round and wears the weapon. When the action ends, it either replays an attack
 * animation (while Cyclic) or unhooks and returns to rest. Reload rounds move from the inventory
 * into the magazine when the reload action ends. Manual aim tweens both cameras' field of view and
 * the hands between an AimDict pose and the recorded rest pose, switching the auto-aim range.
 */
using System;
using System.Collections.Generic;
using Controllers;
using Controllers.Characters.PlayerControllers.PlayerActions;
using Controllers.World.Base;
using DG.Tweening;
using Models.Items;
using UnityEngine;

namespace Models.PlayerItems.ItemControllers
{
    public class FireWeaponController : BaseItemController
    {
        /// <summary>
        /// Set in OnItemWasSelected; firing, reloading and aiming all read its
        /// FireWeaponsProperties, so an item must be selected before they run.
        /// </summary>
        protected ItemBase WeaponItem;
        /// <summary>
        /// Looked up from the pool by the weapon's ammo name; it is passed to every IHitable that
        /// is hit and to each OnAmmoChange report.
        /// </summary>
        protected ItemBase AmmoItem;
        /// <summary>
        /// Auto weapons start the shot sound once per trigger press and make the attack action
        /// cyclic; Single weapons play the shot sound on every OnAttack call.
        /// </summary>
        protected FireType WeaponFireType;
        /// <summary>
        /// Cast from SelectedItem; its AmmoAmount is the magazine count, decremented per shot and
        /// refilled by ReloadFinished.
        /// </summary>
        protected FireWeaponItemHolder SelectedFireWeapon;
        /// <summary>
        /// Taken from the spawned weapon model; provides the muzzle effect for each shot and the
        /// reload effect.
        /// </summary>
        protected Controllers.WeaponControllers.GunFireFxController GunFireFxController;
        /// <summary>
        /// Both actions must be assigned before OnControllerEnable calls Init on them, which
        /// happens right after the OnEnableFireWeapon hook; OnControllerDisable sets them to null.
        /// </summary>
        protected BasePlayerAction AttackAction;
        protected BasePlayerAction ReloadAction;
        /// <summary>
        /// Hands local position and Euler rotation for manual aim, keyed by the weapon's first
        /// name. ManualAimChanged indexes this with WeaponItem.Names[0], so a weapon whose name is
        /// missing here throws KeyNotFoundException when aiming. Several entries share identical
        /// values.
        /// </summary>
        protected Dictionary<string, ManualAimData> AimDict = new Dictionary<string, ManualAimData>
        {
            {
                "ak47", new ManualAimData
                {
                    TargetPosition = new Vector3(-0.25683f, 1.57529f, -0.09736f),
                    TargetRotation = new Vector3(-0.3392639f, 0.09086587f, -1.019928f)
                }
            },
            {
                "m16", new ManualAimData
                {
                    TargetPosition = new Vector3(-0.25701f, 1.56847f, -0.06096f),
                    TargetRotation = new Vector3(-0.3399963f, 0.1344045f, -0.22995f)
                }
            },
            {
                "handmade_carabin", new ManualAimData
                {
                    TargetPosition = new Vector3(-0.2554f, 1.6203f, -0.1643f),
                    TargetRotation = new Vector3(0.11f, 0.03000821f, -1.019958f)
                }
            },
            {
                "colt", new ManualAimData
                {
                    TargetPosition = new Vector3(-0.25683f, 1.57529f, -0.09736f),
                    TargetRotation = new Vector3(-0.3392639f, 0.09086587f, -1.019928f)
                }
            },
            {
                "p90", new ManualAimData
                {
                    TargetPosition = new Vector3(-0.2283f, 1.4936f, -0.0969f),
                    TargetRotation = new Vector3(-0.3392639f, 0.09085153f, -1.019928f)
                }
            },
            {
                "desert_eagle", new ManualAimData
                {
                    TargetPosition = new Vector3(-0.25683f, 1.57529f, -0.09736f),
                    TargetRotation = new Vector3(-0.3392639f, 0.09086587f, -1.019928f)
                }
            },
            {
                "mp5", new ManualAimData
                {
                    TargetPosition = new Vector3(-0.2558935f, 1.582994f, -0.1187506f),
                    TargetRotation = new Vector3(0.9481549f, -0.1387329f, -1.239807f)
                }
            },
            {
                "svd", new ManualAimData
                {
                    TargetPosition = new Vector3(-0.25683f, 1.57529f, -0.09736f),
                    TargetRotation = new Vector3(-0.3392639f, 0.09086587f, -1.019928f)
                }
            },
            {
                "barrett", new ManualAimData
                {
                    TargetPosition = new Vector3(-0.25683f, 1.57529f, -0.09736f),
                    TargetRotation = new Vector3(-0.3392639f, 0.09086587f, -1.019928f)
                }
            },
            {
                "shotgun", new ManualAimData
                {
                    TargetPosition = new Vector3(-0.25683f, 1.57529f, -0.09736f),
                    TargetRotation = new Vector3(-0.3392639f, 0.09086587f, -1.019928f)
                }
            },
            {
                "rg6", new ManualAimData
                {
                    TargetPosition = new Vector3(-0.25683f, 1.57529f, -0.09736f),
                    TargetRotation = new Vector3(-0.3392639f, 0.09086587f, -1.019928f)
                }
            }
        };

        /// <summary>
        /// Kept in step by OnRunModeChanged; it picks Idle or Run whenever the hands return to rest
        /// after selection, reload or aim-off.
        /// </summary>
        protected bool RunMode;
        /// <summary>
        /// True from the moment aiming is requested. Disable, reload and run changes tween out of
        /// the aim pose first while it is set.
        /// </summary>
        protected bool ManualAimMode;

        /// <summary>
        /// Both values are squared distances, because they are written straight into
        /// AutoAimSqrDistance; they are computed by CalculateAutoAimDistance.
        /// </summary>
        protected float AutoAimRangeOnManualAimOff;
        protected float AutoAimRangeOnManualAimOn;

        /// <summary>
        /// Rest pose captured in OnControllerEnable; AimOff tweens the hands back to it.
        /// </summary>
        private Vector3 _startWeaponAimPos;
        private Vector3 _startWeaponAimRotation;

        /// <summary>
        /// Runs during enable before the actions are initialized, so a subclass can set
        /// AttackAction and ReloadAction here.
        /// </summary>
        protected virtual void OnEnableFireWeapon()
        {
        }

        /// <summary>
        /// Runs near the end of disable, after the aim pose has been undone and before the button
        /// icon is cleared.
        /// </summary>
        protected virtual void OnDisableFireWeapon()
        {
        }

        /// <summary>
        /// Runs after every attack action end, both on the cyclic repeat path and on the final
        /// stop.
        /// </summary>
        protected virtual void OnAttackActionEndedFireWeapon()
        {
        }

        /// <summary>
        /// Runs on every reload finish before any rounds move, even when the magazine is full or
        /// the inventory has none.
        /// </summary>
        protected virtual void OnReloadFinishedFireWeapon()
        {
        }

        /// <summary>
        /// Auto weapons start the shot sound here once, because OnAttack plays it per shot only for
        /// Single. Cyclic keeps the attack action repeating until AttackStopped or an empty
        /// magazine clears it.
        /// </summary>
        protected virtual void OnAttackStartedFireWeapon()
        {
            if (WeaponFireType == FireType.Auto)
            {
                GameManager.SoundManager.PlayGameFxForced(WeaponItem.Weapon.FireWeaponsProperties.ShotSound, 0f, 1f, true);
            }

            AttackAction.Cyclic = WeaponFireType == FireType.Auto;
        }

        /// <summary>
        /// Default per-shot feedback is a camera kickback; overrides replace it.
        /// </summary>
        protected virtual void OnAttackFireWeapon()
        {
            Player.PlayerCameraFxController.CameraShaking.Dokickback(0.2f);
        }

        /// <summary>
        /// Sets the fire icon and weapon HUD, then lets the subclass prepare the actions before
        /// Init. ReloadFinished is subscribed so ammo moves when the reload action ends. The hands'
        /// pose is captured last, so AimOff returns to wherever the hands sit at enable time.
        /// </summary>
        protected sealed override void OnControllerEnable()
        {
            _attackButtonView.IconSprite.spriteName = "ActionGunFire";

            Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Weapon");

            OnEnableFireWeapon();

            AttackAction.Init();
            ReloadAction.Init();
            ReloadAction.OnActionEnded += ReloadFinished;

            _startWeaponAimPos = HandsController.transform.localPosition;
            _startWeaponAimRotation = HandsController.transform.localEulerAngles;
        }

        /// <summary>
        /// AttackStopped must run before AttackAction is nulled because it reads the action.
        /// Assigning null to OnActionEnded drops every subscriber, not only ReloadFinished. Aim is
        /// undone before the hook so subclasses see the flag already cleared.
        /// </summary>
        protected sealed override void OnControllerDisable()
        {
            AttackStopped();

            AttackAction = null;
            ReloadAction.OnActionEnded = null;
            ReloadAction = null;

            Player.CurrentPlayerAction = null;

            if (ManualAimMode)
            {
                AimOff();
                ManualAimMode = false;
            }

            OnDisableFireWeapon();

            _attackButtonView.IconSprite.spriteName = string.Empty;

            RunMode = false;
            HandsController.SetAnimation(HandsAnimationType.Idle);
        }

        /// <summary>
        /// Reads SelectedItem rather than the itemHolder argument. Order matters: WeaponItem must
        /// be set before the model is spawned, and the model must exist before its
        /// GunFireFxController can be fetched.
        /// </summary>
        protected override void OnItemWasSelected(ItemHolder itemHolder)
        {
            WeaponItem = SelectedItem.Item;
            WeaponFireType = WeaponItem.Weapon.FireWeaponsProperties.FireType;

            SelectedFireWeapon = SelectedItem as FireWeaponItemHolder;

            HandsController.InstantiatedWeapon = AssetResourcesManager.InstantiateFromReferenceScaleSaving(WeaponItem.PrefabsProperties.InHandPrefab, HandsController.WeaponPlacer);

            HandsController.SetAnimation(!RunMode ? HandsAnimationType.Idle : HandsAnimationType.Run);

            GunFireFxController = HandsController.InstantiatedWeapon.GetComponent<Controllers.WeaponControllers.GunFireFxController>();

            AmmoItem = FactoryManager.ItemBasePool.GetItem(WeaponItem.Weapon.FireWeaponsProperties.Ammo);

            // OnAmmoChange gets the weapon, magazine count, inventory count for this ammo name,
            // and the ammo item.
            if (Player.PlayerEquipmentController.OnAmmoChange != null)
            {
                Player.PlayerEquipmentController.OnAmmoChange(WeaponItem, SelectedFireWeapon.AmmoAmount,
                    Player.GlobalPlayer.InventoryController.PlayerInventory
                        .GetAmountResourceByName(WeaponItem.Weapon.FireWeaponsProperties.Ammo),
                    AmmoItem);
            }

            // Ranges are only recomputed when auto-aim is on; otherwise the range fields keep
            // their previous values, which AimOn and AimOff still write.
            if (Player.PlayerEquipmentController.AutoAimEnabled)
            {
                CalculateAutoAimDistance();

                Player.PlayerAutoAimController.AutoAimSqrDistance = AutoAimRangeOnManualAimOff;

                Player.PlayerEquipmentController.EnableAutoAimButton(true);
            }
        }

        /// <summary>
        /// Only the first upgrade's ShootRange is used, squared to match AutoAimSqrDistance.
        /// Example: range 50 gives 2500, so 2000 when not aiming and 3000 when aiming.
        /// </summary>
        protected void CalculateAutoAimDistance()
        {
            var weaponDistance = WeaponItem.Weapon.FireWeaponsProperties.Upgrades[0].ShootRange;

            AutoAimRangeOnManualAimOff = weaponDistance * weaponDistance * 0.8f;
            AutoAimRangeOnManualAimOn = weaponDistance * weaponDistance * 1.2f;
        }

        #region Attack

        /// <summary>
        /// An empty magazine only plays the empty sound and starts nothing. Removing the handlers
        /// before adding them keeps exactly one subscription each, even if AttackStarted is called
        /// again before the handlers are cleared; removing an absent handler does nothing. The
        /// action is made current and reset before the start hook sets Cyclic.
        /// </summary>
        public sealed override void AttackStarted()
        {
            if (SelectedFireWeapon.AmmoAmount == 0)
            {
                GameManager.SoundManager.PlayGameFxForced(WeaponItem.Weapon.FireWeaponsProperties.EmptySound);
                return;
            }

            AttackAction.OnActionEnded -= AttackActionEndedHandler;
            AttackAction.OnAttackTime -= OnAttack;
            AttackAction.OnActionEnded += AttackActionEndedHandler;
            AttackAction.OnAttackTime += OnAttack;

            Player.CurrentPlayerAction = AttackAction;
            AttackAction.Reset();

            OnAttackStartedFireWeapon();
        }

        /// <summary>
        /// A finished action needs nothing. Clearing Cyclic lets the current cycle end, and
        /// AttackActionEndedHandler then takes its non-cyclic path to unhook. With rounds left, an
        /// auto weapon's shot sound is stopped and the tail played; when the magazine is empty this
        /// is skipped, since OnAttack's empty branch stops the sound itself.
        /// </summary>
        public override void AttackStopped()
        {
            if (AttackAction.IsDone)
            {
                return;
            }

            AttackAction.Cyclic = false;

            if (WeaponFireType == FireType.Auto && SelectedFireWeapon.AmmoAmount != 0)
            {
                GameManager.SoundManager.StopGameFx(WeaponItem.Weapon.FireWeaponsProperties.ShotSound);
                GameManager.SoundManager.PlayGameFxForced(WeaponItem.Weapon.FireWeaponsProperties.TailSound);
            }
        }

        /// <summary>
        /// While Cyclic, the attack animation for the weapon category is set again for the next
        /// cycle. Otherwise, assigning null removes every handler AttackStarted added and releases
        /// the current action. The hands then go to Aim or, by the movement controller's run flag,
        /// to Idle or Run.
        /// </summary>
        protected void AttackActionEndedHandler()
        {
            if (AttackAction.Cyclic)
            {
                switch (WeaponItem.Weapon.FireWeaponsProperties.Category)
                {
                    case WeaponCategory.SniperRifle:
                        HandsController.SetAnimation(HandsAnimationType.AttackSniper);
                        break;

                    case WeaponCategory.Shotgun:
                        HandsController.SetAnimation(HandsAnimationType.AttackShotgun);
                        break;

                    case WeaponCategory.GrenadeLauncher:
                        HandsController.SetAnimation(HandsAnimationType.AttackRg6);
                        break;

                    default:
                        HandsController.SetAnimation(HandsAnimationType.Attack);
                        break;
                }
            }
            else
            {
                AttackAction.OnActionEnded = null;
                AttackAction.OnAttackTime = null;

                if (Player != null)
                {
                    Player.CurrentPlayerAction = null;
                }

                if (ManualAimMode)
                {
                    HandsController.SetAnimation(HandsAnimationType.Aim);
                }
                else
                {
                    HandsController.SetAnimation(
                        !Player.PlayerMovementController.RunMode ? HandsAnimationType.Idle : HandsAnimationType.Run);
                }
            }

            OnAttackActionEndedFireWeapon();
        }

        /// <summary>
        /// Called at each attack time of the action. An empty magazine clears Cyclic so the action
        /// ends, closes the auto sound loop with the tail if one is set, and clicks empty without
        /// spending anything. A live shot casts a ray from the viewport centre (0.5, 0.5), limited
        /// by the first upgrade's ShootRange. It damages any IHitable, shows blood or plain impact
        /// effects, and pushes rigidbodies. It then spends one round whether or not anything was
        /// hit, reports ammo, and wears the weapon.
        /// </summary>
        protected virtual void OnAttack()
        {
            var weaponProperties = WeaponItem.Weapon.FireWeaponsProperties;

            var currentAmmoAmount = SelectedFireWeapon.AmmoAmount;

            if (currentAmmoAmount == 0)
            {
                AttackAction.Cyclic = false;

                if (WeaponFireType == FireType.Auto)
                {
                    GameManager.SoundManager.StopGameFx(WeaponItem.Weapon.FireWeaponsProperties.ShotSound);

                    var tailSound = WeaponItem.Weapon.FireWeaponsProperties.TailSound;
                    if (!string.IsNullOrEmpty(tailSound))
                    {
                        GameManager.SoundManager.PlayGameFxForced(WeaponItem.Weapon.FireWeaponsProperties.TailSound);
                    }
                }

                GameManager.SoundManager.PlayGameFxForced(weaponProperties.EmptySound);

                return;
            }

            if (WeaponFireType == FireType.Single)
            {
                Debug.Log("Attack Sound Play");
                GameManager.SoundManager.PlayGameFxForced(weaponProperties.ShotSound);
            }

            GunFireFxController.MakeShotEffect(true);

            var ray = PlayerCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));

            var isRayFromCameraCollide = Player.WorldInteractionController.RaycastIgnorePlayer(
                ray, out var hit, weaponProperties.Upgrades[0].ShootRange);

            if (isRayFromCameraCollide)
            {
                var materialType = MaterialType.None;
                var hitDelegate = hit.collider.gameObject.GetComponent<IHitable>();
                if (hitDelegate != null)
                {
                    hitDelegate.Hit(AmmoItem);
                    materialType = hitDelegate.GetMaterialType();
                }

                // Meat chooses the blood effect; objects without IHitable keep MaterialType.None
                // and get the plain impact.
                ShowHitVfx(hit, materialType == MaterialType.Meat);

                var rb = hit.collider.gameObject.GetComponent<Rigidbody>();
                if (rb != null)
                {
                    // Impulse of magnitude 10 along the shot direction.
                    rb.AddForce(ray.direction.normalized * 10, ForceMode.Impulse);
                }
            }

            SelectedFireWeapon.AmmoAmount--;

            if (Player.PlayerEquipmentController.OnAmmoChange != null)
            {
                Player.PlayerEquipmentController.OnAmmoChange(WeaponItem, SelectedFireWeapon.AmmoAmount,
                    Player.GlobalPlayer.InventoryController.PlayerInventory
                        .GetAmountResourceByName(weaponProperties.Ammo), AmmoItem);
            }

            UpdateItemConditionOnHit();

            OnAttackFireWeapon();
        }

        /// <summary>
        /// Each shot lowers the selected item's condition by SelfdestroyPoints divided by
        /// MaxConditionPoints and clamps it at 0. Quick slots are refreshed to show the change, and
        /// at 0.05 or below the weapon is taken out of the hands.
        /// </summary>
        protected void UpdateItemConditionOnHit()
        {
            if (WeaponItem != null && WeaponItem.ConditionProperties.IsBreakable)
            {
                SelectedItem.Condition -=
                    WeaponItem.ConditionProperties.SelfdestroyPoints / WeaponItem.ConditionProperties.MaxConditionPoints;
                if (SelectedItem.Condition < 0f)
                    SelectedItem.Condition = 0f;

                Player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();

                if (SelectedItem.Condition <= 0.05) Player.PlayerEquipmentController.SetEmptyHands();
            }
        }

        #endregion

        #region Reload

        /// <summary>
        /// Does nothing when the inventory holds no rounds of this ammo name. The reload starts at
        /// once, or, when aiming, only after the aim-off rotation tween completes. Rounds are moved
        /// later by ReloadFinished when the reload action ends.
        /// </summary>
        public override void ReloadClicked()
        {
            var playerAmmoAmount = Player.GlobalPlayer.InventoryController.PlayerInventory
                .GetAmountResourceByName(WeaponItem.Weapon.FireWeaponsProperties.Ammo);

            if (playerAmmoAmount == 0)
            {
                return;
            }

            if (ManualAimMode)
            {
                AimOff(() =>
                {
                    Player.CurrentPlayerAction = ReloadAction;

                    ReloadAction.Cyclic = false;
                    ReloadAction.Reset();

                    HandsController.SetAnimation(HandsAnimationType.Reload);

                    GameManager.SoundManager.PlayGameFx(WeaponItem.Weapon.FireWeaponsProperties.ReloadSound);

                    GunFireFxController.MakeReloadEffect();
                });
            }
            else
            {
                Player.CurrentPlayerAction = ReloadAction;

                ReloadAction.Cyclic = false;
                ReloadAction.Reset();

                HandsController.SetAnimation(HandsAnimationType.Reload);

                GameManager.SoundManager.PlayGameFx(WeaponItem.Weapon.FireWeaponsProperties.ReloadSound);

                GunFireFxController.MakeReloadEffect();
            }
        }

        /// <summary>
        /// Moves the smaller of the missing rounds and the inventory count. Example: MaxAmmo 30
        /// with 12 loaded needs 18. With 50 in the inventory, 18 move and 32 stay; with 10, all 10
        /// move and the magazine holds 22. Equal counts take the else path with the same result.
        /// </summary>
        public sealed override void ReloadFinished()
        {
            Player.CurrentPlayerAction = null;

            HandsController.SetAnimation(!RunMode ? HandsAnimationType.Idle : HandsAnimationType.Run);

            var weaponProperties = WeaponItem.Weapon.FireWeaponsProperties;

            var neededAmmo = weaponProperties.MaxAmmo - SelectedFireWeapon.AmmoAmount;

            OnReloadFinishedFireWeapon();

            if (neededAmmo == 0)
            {
                return;
            }

            var playerAmmoAmount = Player.GlobalPlayer.InventoryController.PlayerInventory
                .GetAmountResourceByName(weaponProperties.Ammo);

            if (playerAmmoAmount == 0)
            {
                return;
            }

            if (neededAmmo < playerAmmoAmount)
            {
                SelectedFireWeapon.AmmoAmount += neededAmmo;

                Player.GlobalPlayer.InventoryController.PlayerInventory.RemoveAmountResourceByName(
                    weaponProperties.Ammo,
                    neededAmmo);
            }
            else
            {
                SelectedFireWeapon.AmmoAmount += playerAmmoAmount;

                Player.GlobalPlayer.InventoryController.PlayerInventory.RemoveAmountResourceByName(
                    weaponProperties.Ammo,
                    playerAmmoAmount);
            }


            if (Player.PlayerEquipmentController.OnAmmoChange != null)
            {
                Player.PlayerEquipmentController.OnAmmoChange(WeaponItem, SelectedFireWeapon.AmmoAmount,
                    Player.GlobalPlayer.InventoryController.PlayerInventory
                        .GetAmountResourceByName(weaponProperties.Ammo), AmmoItem);
            }

            Player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();
        }

        #endregion

        #region Aim

        /// <summary>
        /// The flag is set before the tween starts. onAnimationComplete must not be null, because
        /// the wrapper calls it when the rotation tween completes.
        /// </summary>
        public override void ManualAimChanged(bool manualAimMode, Action onAnimationComplete)
        {
            ManualAimMode = manualAimMode;

            if (manualAimMode)
            {
                AimOn(AimDict[WeaponItem.Names[0]], () => { onAnimationComplete(); });
            }
            else
            {
                AimOff(() => { onAnimationComplete(); });
            }
        }

        /// <summary>
        /// Both cameras narrow to the target field of view (default 32) over 0.2 s. When the move
        /// tween finishes, it switches to the Aim animation, hides the crosshair and applies the
        /// larger auto-aim range. The caller's callback is tied to the rotation tween instead.
        /// </summary>
        protected void AimOn(ManualAimData manualAimData, TweenCallback onComplete = null,
            float targetFieldOfView = 32f)
        {
            PlayerHandsCamera.DOFieldOfView(targetFieldOfView, 0.2f).SetEase(Ease.InOutCubic);
            PlayerCamera.DOFieldOfView(targetFieldOfView, 0.2f).SetEase(Ease.InOutCubic);

            HandsController.transform.DOLocalMove(manualAimData.TargetPosition, 0.2f)
                .SetEase(Ease.InOutCubic)
                .OnComplete(() =>
                {
                    HandsController.SetAnimation(HandsAnimationType.Aim);

                    Player.PlayerUiController.GameScreenView.CrosshairView.Disable(false);

                    Player.PlayerAutoAimController.AutoAimSqrDistance = AutoAimRangeOnManualAimOn;
                });

            HandsController.transform.DOLocalRotate(manualAimData.TargetRotation, 0.2f, RotateMode.Fast)
                .SetEase(Ease.InOutCubic)
                .OnComplete(onComplete);
        }

        /// <summary>
        /// Cameras return to 60 and the hands to the recorded rest pose. Completing the move
        /// restores the crosshair unless the first name contains "shotgun", sets Idle or Run, and
        /// applies the smaller auto-aim range. onComplete and onPlay attach to the rotation tween.
        /// </summary>
        protected void AimOff(TweenCallback onComplete = null, TweenCallback onPlay = null)
        {
            PlayerHandsCamera.DOFieldOfView(60f, 0.2f).SetEase(Ease.InOutCubic);
            PlayerCamera.DOFieldOfView(60f, 0.2f).SetEase(Ease.InOutCubic);

            HandsController.transform.DOLocalMove(_startWeaponAimPos, 0.2f)
                .SetEase(Ease.InOutCubic)
                .OnComplete(() =>
                {
                    if (!WeaponItem.Names[0].Contains("shotgun"))
                    {
                        Player.PlayerUiController.GameScreenView.CrosshairView.Enable();
                    }
                    
                    HandsController.SetAnimation(!RunMode ? HandsAnimationType.Idle : HandsAnimationType.Run);
                    
                    Player.PlayerAutoAimController.AutoAimSqrDistance = AutoAimRangeOnManualAimOff;
                });

            HandsController.transform.DOLocalRotate(_startWeaponAimRotation, 0.2f, RotateMode.Fast)
                .SetEase(Ease.InOutCubic)
                .OnComplete(onComplete)
                .OnPlay(onPlay);
        }

        #endregion

        /// <summary>
        /// Skipped entirely when hit particles are off in the current graphics preset. The effect
        /// is placed at the hit point and faces along the surface normal.
        /// </summary>
        private void ShowHitVfx(RaycastHit hit, bool isMeat = false)
        {
            if (!_settingsManager.CurrentPreset.GraphicsSettings.ShowHitParticles)
            {
                return;
            }

            var vfx = GetVfx(!isMeat ? "BulletHitVfx" : "BulletBloodHitVfx");
            vfx.transform.position = hit.point;
            vfx.transform.forward = hit.normal;
            vfx.Play();
        }

        /// <summary>
        /// Reuses a pooled effect by prefab name and creates a new one when the pool returns none.
        /// </summary>
        private PoolableParticleController GetVfx(string prefab)
        {
            var poolObject = _poolController.Pop(prefab);
            if (poolObject == null)
            {
                return CreateVfx(prefab);
            }

            return poolObject.GetCachedTransform().GetComponent<PoolableParticleController>();
        }

        /// <summary>
        /// Initialize receives the same name GetVfx uses as the pool key.
        /// </summary>
        private PoolableParticleController CreateVfx(string prefabName)
        {
            var instantiatedPrefab = AssetResourcesManager.InstantiateFromReference(prefabName);

            var script = instantiatedPrefab.GetComponent<PoolableParticleController>();
            script.Initialize(prefabName);
            return script;
        }

        #region BasePlayerItem

        /// <summary>
        /// Attack and reload animations are left playing, and any other animation switches to Idle
        /// or Run. When aiming, the hands tween out of aim first, and the check runs once that
        /// tween completes.
        /// </summary>
        public override void OnRunModeChanged(bool runMode)
        {
            RunMode = runMode;

            if (ManualAimMode)
            {
                AimOff(() =>
                {
                    switch (HandsController.LastAnimationType)
                    {
                        case HandsAnimationType.Attack:
                        case HandsAnimationType.AttackSniper:
                        case HandsAnimationType.AttackShotgun:
                        case HandsAnimationType.AttackRg6:
                        case HandsAnimationType.Reload:
                            break;

                        default:
                            HandsController.SetAnimation(!runMode ? HandsAnimationType.Idle : HandsAnimationType.Run);
                            break;
                    }
                });
            }
            else
            {
                switch (HandsController.LastAnimationType)
                {
                    case HandsAnimationType.Attack:
                    case HandsAnimationType.AttackSniper:
                    case HandsAnimationType.AttackShotgun:
                    case HandsAnimationType.AttackRg6:
                    case HandsAnimationType.Reload:
                        break;

                    default:
                        HandsController.SetAnimation(!runMode ? HandsAnimationType.Idle : HandsAnimationType.Run);
                        break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Local position and local Euler rotation the hands tween to in AimOn.
        /// </summary>
        protected struct ManualAimData
        {
            public Vector3 TargetPosition;
            public Vector3 TargetRotation;
        }
    }
}
