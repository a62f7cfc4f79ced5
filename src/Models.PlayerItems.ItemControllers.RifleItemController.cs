/*
 * Rifle variant of the fire-weapon controller. A weapon whose first name is exactly "p90" gets the
 * P90 attack action and any other gets the rifle attack; all of them share the rifle reload and
 * the generic attack animation on firing.
 */
using Controllers.Characters.PlayerControllers.PlayerActions;
using Models.Items;
// ReSharper disable SuggestVarOrType_SimpleTypes

namespace Models.PlayerItems.ItemControllers
{
    public class RifleItemController : FireWeaponController
    {
        protected override void OnEnableFireWeapon()
        {
            if (SelectedItem.Item.Names[0] == "p90")
            {
                AttackAction = new P90Attack();
            }
            else
            {
                AttackAction = new RifleAttack();
            }

            ReloadAction = new RifleReload();
        }

        protected override void OnAttackStartedFireWeapon()
        {
            base.OnAttackStartedFireWeapon();
            HandsController.SetAnimation(HandsAnimationType.Attack);
        }
    }
}
