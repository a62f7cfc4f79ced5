/*
 * Shotgun-style weapon with the shotgun attack action and the rifle reload. The aim button is
 * hidden while it is equipped and shown again on disable, and firing uses the shotgun attack
 * animation. After each attack action ends it plays the shutter sound and reload effect, and after
 * a reload it repeats the effect only for weapons whose first name contains "shotgun".
 */
using Controllers;
using Controllers.Characters.PlayerControllers.PlayerActions;
using Controllers.WeaponControllers;
using Models.Items;
// ReSharper disable SuggestVarOrType_SimpleTypes

namespace Models.PlayerItems.ItemControllers
{
    public class ShotgunRifleController : FireWeaponController
    {
        protected override void OnEnableFireWeapon()
        {
            AttackAction = new ShotgunAttack();
            ReloadAction = new RifleReload();

            Player.PlayerUiController.GameScreenView.WeaponViewHud.AimButton.SetActive(false);
        }

        protected override void OnDisableFireWeapon()
        {
            Player.PlayerUiController.GameScreenView.WeaponViewHud.AimButton.SetActive(true);
        }

        protected override void OnAttackStartedFireWeapon()
        {
            base.OnAttackStartedFireWeapon();
            HandsController.SetAnimation(HandsAnimationType.AttackShotgun);
        }

        protected override void OnAttackActionEndedFireWeapon()
        {
            SoundManager.Instance.PlayGameFxForced(WeaponItem.Weapon.FireWeaponsProperties.ShutterSound);
            GunFireFxController.MakeReloadEffect();
        }

        protected override void OnReloadFinishedFireWeapon()
        {
            // The match on the first name is case-sensitive.
            if (WeaponItem.Names[0].Contains("shotgun"))
            {
                GunFireFxController.MakeReloadEffect();
            }
        }
    }
}
