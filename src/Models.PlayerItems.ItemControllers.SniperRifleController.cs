/*
 * Adds scope aiming to the fire-weapon controller. ManualAimChanged stores the caller's callback
 * and runs the base aim-on or aim-off animation. When that finishes, ShowAim disables the hands
 * camera, switches the HUD and sets the look sensitivity multiplier, or HideAim restores them;
 * either one then invokes the stored callback. Reloading and changing run mode while scoped first
 * leave the scope and continue in AimOff's completion callback. The sensitivity to restore is
 * captured when the weapon is enabled.
 */
using System;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.Characters.PlayerControllers.PlayerActions;
using DG.Tweening;
using Models.Items;
// ReSharper disable SuggestVarOrType_SimpleTypes

namespace Models.PlayerItems.ItemControllers
{
    public class SniperRifleController : FireWeaponController
    {
        private Action _onAimAnimationComplete;
        private float _savedSensitivity;

        public override void ManualAimChanged(bool manualAimMode, Action onAnimationComplete)
        {
            _onAimAnimationComplete = onAnimationComplete;
            ManualAimMode = manualAimMode;

            if (manualAimMode)
            {
                // AimDict is keyed by the weapon's first name.
                AimOn(AimDict[WeaponItem.Names[0]], ShowAim);
            }
            else
            {
                AimOff(null, HideAim);
            }
        }

        public override void ReloadClicked()
        {
            // A reload starts only when the inventory holds some of this weapon's ammo.
            if (Player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName(WeaponItem.Weapon.FireWeaponsProperties.Ammo) != 0)
            {
                if (ManualAimMode)
                {
                    // While scoped, the reload starts only after the scope-out animation ends;
                    // HideAim then restores the HUD and sensitivity and calls the callback last
                    // given to ManualAimChanged.
                    AimOff(() =>
                    {
                        Player.CurrentPlayerAction = ReloadAction;
                        // A non-cyclic reload runs once.
                        ReloadAction.Cyclic = false;
                        ReloadAction.Reset();
                        HandsController.SetAnimation(HandsAnimationType.Reload);
                        GameManager.SoundManager.PlayGameFx(WeaponItem.Weapon.FireWeaponsProperties.ReloadSound);
                        HideAim();
                    });
                }
                else
                {
                    Player.CurrentPlayerAction = ReloadAction;
                    ReloadAction.Cyclic = false;
                    ReloadAction.Reset();
                    HandsController.SetAnimation(HandsAnimationType.Reload);
                    GameManager.SoundManager.PlayGameFx(WeaponItem.Weapon.FireWeaponsProperties.ReloadSound);
                }
            }
        }

        public override void OnRunModeChanged(bool runMode)
        {
            RunMode = runMode;

            if (ManualAimMode)
            {
                AimOff(() =>
                {
                    // Attack and reload animations are not interrupted; otherwise the hands switch
                    // to run or idle.
                    if (HandsController.LastAnimationType != HandsAnimationType.Attack &&
                        HandsController.LastAnimationType != HandsAnimationType.Reload)
                    {
                        HandsController.SetAnimation(runMode ? HandsAnimationType.Run : HandsAnimationType.Idle);
                    }

                    HideAim();
                });
            }
            else if (HandsController.LastAnimationType != HandsAnimationType.Attack &&
                     HandsController.LastAnimationType != HandsAnimationType.Reload)
            {
                HandsController.SetAnimation(runMode ? HandsAnimationType.Run : HandsAnimationType.Idle);
            }
        }

        protected override void OnEnableFireWeapon()
        {
            AttackAction = new SniperAttack();
            ReloadAction = new RifleReload();

            // Captured on enable so that HideAim can put it back after ShowAim changes it.
            _savedSensitivity = Player.PlayerMovementController.SensivityMult;
        }

        protected override void OnAttackStartedFireWeapon()
        {
            base.OnAttackStartedFireWeapon();
            HandsController.SetAnimation(HandsAnimationType.AttackSniper);
        }

        protected override void OnAttackFireWeapon()
        {
            // Kickback strength of 1, twice the rocket launcher's.
            Player.PlayerCameraFxController.CameraShaking.Dokickback(1f);
        }

        private void HideAim()
        {
            Player.PlayerCameraFxController.PlayerHandsCamera.enabled = true;
            Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Weapon");
            Player.PlayerMovementController.SensivityMult = _savedSensitivity;
            _onAimAnimationComplete();
        }

        private void ShowAim()
        {
            Player.PlayerCameraFxController.PlayerHandsCamera.enabled = false;
            // Scoped look uses a sensitivity multiplier of -0.9 until HideAim restores the saved
            // value.
            Player.PlayerMovementController.SensivityMult = -0.9f;
            Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Sniper_Aim");
            _onAimAnimationComplete();
        }
    }
}
