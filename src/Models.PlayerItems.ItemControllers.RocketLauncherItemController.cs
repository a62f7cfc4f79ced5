/*
 * Handles rocket and grenade launchers, which fire pooled projectiles. Selection spawns the
 * in-hand model, resolves the ammo item and reports magazine and inventory ammo through
 * OnAmmoChange. Each OnAttack either stops on an empty magazine or launches one projectile along
 * the camera ray, spends one round, reports again, wears the weapon and kicks the camera. The
 * weapon's category decides both the hand animation and the value passed to the projectile's
 * Launch.
 */
using Controllers;
using Controllers.Characters.PlayerControllers.PlayerActions;
using Controllers.WeaponControllers;
using Controllers.World.Base;
using Models.Items;
// ReSharper disable SuggestVarOrType_SimpleTypes

namespace Models.PlayerItems.ItemControllers
{
    public class RocketLauncherItemController : FireWeaponController
    {
        protected override void OnEnableFireWeapon()
        {
            AttackAction = new RocketLauncherAttackAction();
            ReloadAction = new RocketLauncherReloadAction();

            Player.PlayerUiController.GameScreenView.WeaponViewHud.AimButton.SetActive(false);
        }

        protected override void OnDisableFireWeapon()
        {
            Player.PlayerUiController.GameScreenView.WeaponViewHud.AimButton.SetActive(true);
        }

        protected override void OnItemWasSelected(ItemHolder itemHolder)
        {
            WeaponItem = SelectedItem.Item;
            // The as cast yields null for a holder that is not a FireWeaponItemHolder; the
            // magazine count is read from this field.
            SelectedFireWeapon = SelectedItem as FireWeaponItemHolder;
            HandsController.InstantiatedWeapon =
                AssetResourcesManager.InstantiateFromReferenceScaleSaving(WeaponItem
                                                                              .PrefabsProperties.InHandPrefab,
                                                                          HandsController.WeaponPlacer);
            HandsController.SetAnimation(HandsAnimationType.Show);

            GunFireFxController =
                HandsController.InstantiatedWeapon.GetComponent<GunFireFxController>();

            // The ammo item is resolved from the name in the weapon's properties; its first name
            // also keys the projectile pool in GetAmmo.
            AmmoItem = FactoryManager.ItemBasePool.GetItem(WeaponItem.Weapon.FireWeaponsProperties.Ammo);


            if (Player.PlayerEquipmentController.OnAmmoChange != null)
            {
                Player.PlayerEquipmentController.OnAmmoChange(WeaponItem, SelectedFireWeapon.AmmoAmount,
                                                              Player.GlobalPlayer.InventoryController
                                                                    .PlayerInventory
                                                                    .GetAmountResourceByName(WeaponItem.Weapon
                                                                                                 .FireWeaponsProperties
                                                                                                 .Ammo), AmmoItem);
            }
        }

        protected override void OnAttackStartedFireWeapon()
        {
            base.OnAttackStartedFireWeapon();
            HandsController.SetAnimation(
                WeaponItem.Weapon.FireWeaponsProperties.Category == WeaponCategory.RocketLauncher
                    ? HandsAnimationType.AttackRPG
                    : HandsAnimationType.ReloadGrunade);
        }

        protected sealed override void OnAttack()
        {
            ItemPropertiesFireWeapons props = WeaponItem.Weapon.FireWeaponsProperties;
            int ammo = SelectedFireWeapon.AmmoAmount;

            // With an empty magazine it plays the empty sound and stops attacking, so no
            // projectile is launched and no round is spent.
            if (ammo == 0)
            {
                GameManager.SoundManager.PlayGameFxForced(props.EmptySound);
                AttackStopped();
                return;
            }

            GameManager.SoundManager.PlayGameFxForced(props.ShotSound);
            GunFireFxController.MakeShotEffect();

            LaunchRoket();

            // The round is spent after launch; listeners get the new magazine count and the
            // inventory ammo total.
            SelectedFireWeapon.AmmoAmount--;
            if (Player.PlayerEquipmentController.OnAmmoChange != null)
            {
                Player.PlayerEquipmentController.OnAmmoChange(WeaponItem, SelectedFireWeapon.AmmoAmount,
                                                              Player.GlobalPlayer.InventoryController
                                                                    .PlayerInventory
                                                                    .GetAmountResourceByName(props.Ammo), AmmoItem);
            }

            UpdateItemConditionOnHit();

            OnAttackFireWeapon();
        }

        protected override void OnAttackFireWeapon()
        {
            // Camera kickback strength of 0.5, half of the sniper's.
            Player.PlayerCameraFxController.CameraShaking.Dokickback(0.5f);
        }

        private void LaunchRoket()
        {
            GameManager.SoundManager.PlayGameFxForced(WeaponItem.Weapon.FireWeaponsProperties.ShotSound);

            var rocket = GetAmmo();

            UnityEngine.Ray shootRay =
                PlayerCamera.ViewportPointToRay(new UnityEngine.Vector3(0.5f, 0.51f, 0f));

            // The projectile is placed 2 units ahead of the weapon placer along the aim direction.
            rocket.transform.position = HandsController.WeaponPlacer.transform.position +
                                        shootRay.direction.normalized * 2f;

            // The first Launch argument is 50, or 60 for the GrenadeLauncher category.
            rocket.Launch(
                WeaponItem.Weapon.FireWeaponsProperties.Category != WeaponCategory.GrenadeLauncher ? 50 : 60,
                shootRay.direction);
        }

        private RocketController GetAmmo()
        {
            // The pool key is the ammo's first name plus "ammo_pool". A pooled projectile is
            // returned as it is; an empty pool, or a pooled object that is not a RocketController,
            // leads to a new instance that is initialised and tagged with the ammo item.
            var shotgunAmmo = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop(AmmoItem.Names[0] + "ammo_pool") as RocketController;

            if (shotgunAmmo == null)
            {
                shotgunAmmo =
                    AssetResourcesManager.InstantiateFromReference(AmmoItem.PrefabsProperties.Prefab)
                                         .GetComponent<RocketController>();
                shotgunAmmo.Initialize();
                shotgunAmmo.BaseItemRocket = AmmoItem;
            }

            return shotgunAmmo;
        }
    }
}
