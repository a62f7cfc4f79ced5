/*
 * Pistol variant of the fire-weapon controller: it supplies pistol attack and reload actions,
 * hides the aim button while equipped and shows it again on disable, and plays the generic attack
 * hand animation when firing starts.
 */
using Controllers.Characters.PlayerControllers.PlayerActions;
using Models.Items;
// ReSharper disable SuggestVarOrType_SimpleTypes

namespace Models.PlayerItems.ItemControllers
{
    public class PistolItemController : FireWeaponController
    {
        protected override void OnEnableFireWeapon()
        {
            AttackAction = new PistolAttack();
            ReloadAction = new PistolReload();

            Player.PlayerUiController.GameScreenView.WeaponViewHud.AimButton.SetActive(false);
        }

        protected override void OnDisableFireWeapon()
        {
            Player.PlayerUiController.GameScreenView.WeaponViewHud.AimButton.SetActive(true);
        }

        protected override void OnAttackStartedFireWeapon()
        {
            base.OnAttackStartedFireWeapon();
            HandsController.SetAnimation(HandsAnimationType.Attack);
        }
    }
}
