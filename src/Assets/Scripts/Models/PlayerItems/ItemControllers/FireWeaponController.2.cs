/*
 * Pistol and rifle controllers specialise the fire-weapon base by creating their own attack and
 * reload actions when the weapon is enabled, initialising both, and subscribing ReloadFinished to
 * the reload's end event. The pistol also hides the HUD aim button while it is active and shows it
 * again on disable. The rifle chooses its attack action from the selected item's first name.
 */
using Assets.Scripts.Controllers.World.Base;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
    public class PistolItemController : FireWeaponController
    {
        protected override void OnFireWeaponEnable()
        {
            Player.PlayerUiController.GameScreenView.WeaponViewHud._aimButton.SetActive(false);
            _attackAction = new Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions.PistolAttack();
            _reloadAction = new Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions.PistolReload();
            _attackAction.Init();
            _reloadAction.Init();
            _reloadAction.OnActionEnded += ReloadFinished;
        }

        protected override void OnFireWeaponDisable()
        {
            Player.PlayerUiController.GameScreenView.WeaponViewHud._aimButton.SetActive(true);
        }
    }

    public class RifleItemController : FireWeaponController
    {
        protected override void OnFireWeaponEnable()
        {
            // This is an exact, case-sensitive match on Names[0], so only "p90" gets P90Attack;
            // every other rifle name falls through to RifleAttack.
            if (SelectedItem.Item.Names[0] == "p90")
            {
                _attackAction = new Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions.P90Attack();
            }
            else
            {
                _attackAction = new Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions.RifleAttack();
            }
            _reloadAction = new Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions.RifleReload();
            _attackAction.Init();
            _reloadAction.Init();
            _reloadAction.OnActionEnded += ReloadFinished;
        }
    }
}
