/*
 * Turns the rocket launcher into a grenade launcher by swapping in Rg6 attack and reload actions.
 * It hides the aim button and turns off auto-aim while the weapon is equipped, and shows the aim
 * button again on disable.
 */
using Controllers.Characters.PlayerControllers.PlayerActions;
using UnityEngine;

namespace Models.PlayerItems.ItemControllers
{
    public class GrenadeLauncherItemController : RocketLauncherItemController
    {
        protected override void OnEnableFireWeapon()
        {
            AttackAction = new Rg6AttackAction();
            ReloadAction = new Rg6ReloadAction();

            Player.PlayerUiController.GameScreenView.WeaponViewHud.AimButton.SetActive(false);
            Player.PlayerEquipmentController.EnableAutoAimButton(false);
        }

        protected override void OnDisableFireWeapon()
        {
            Player.PlayerUiController.GameScreenView.WeaponViewHud.AimButton.SetActive(true);
        }
    }
}
