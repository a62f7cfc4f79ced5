/*
 * Displays the equipped weapon's ammo as a label, an icon and a fill bar, driven entirely by the
 * player equipment's OnAmmoChange event. It subscribes in OnInitialize, starts hidden, and
 * unsubscribes on destroy only if initialization happened.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers;
    using Controllers.Characters.PlayerControllers;
    using Models.Items;
    using UiBaseControllers;
    using UiHelpScripts;

    public class UiAmmoWidget : UiBaseWidget
    {

        public UILabel AmmoLabel;
        public UISprite IconSprite;
        public UISprite FilledSprite;

        private PlayerViewController _playerViewController;
        /// <summary>
        /// Last non-negative total ammo reported; a negative fullAmmo in later events reuses this
        /// value.
        /// </summary>
        private int _oldAmmoCount;
        #region Overrides

        protected override void OnInitialize()
        {
            _playerViewController = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            _playerViewController.PlayerEquipmentController.OnAmmoChange += OnAmmoChange;
            Disable();
        }

        /// <summary>
        /// Example: ammo 5, fullAmmo 30 and a weapon with MaxAmmo 10 give the label "5/30" and a
        /// fill of 5 / 10 = 0.5. A null weapon hides the widget. The float cast keeps the fill
        /// ratio from being truncated by integer division.
        /// </summary>
        private void OnAmmoChange(ItemBase weaponItem, int ammo,int fullAmmo, ItemBase ammoItem)
        {
            if (fullAmmo >= 0)
            {
                _oldAmmoCount = fullAmmo;
            }

            if (weaponItem != null)
            {
                AmmoLabel.text = string.Concat(ammo.ToString(), "/", _oldAmmoCount);
                IconSprite.spriteName = ammoItem.BaseProperties.Icon;
                GameHelper.SetSpriteSizeByHeight(IconSprite, 80, 80);
                FilledSprite.fillAmount = (float)ammo / weaponItem.Weapon.FireWeaponsProperties.MaxAmmo;
                Enable();
            }
            else
            {
                Disable();
            }
           

        }

        /// <summary>
        /// The Initialized guard skips unsubscribing when OnInitialize never ran and
        /// _playerViewController was never set.
        /// </summary>
        private void OnDestroy()
        {
            if (Initialized)
            {
                _playerViewController.PlayerEquipmentController.OnAmmoChange -= OnAmmoChange;
            }
        }
        #endregion
    }
}
