/*
 * Drives an equipped rocket launcher. Enabling the controller creates attack and reload actions.
 * Selecting the item resolves the launcher and its ammo item, spawns the in-hand model and reports
 * ammo counts through OnAmmoChange. AttackStarted makes the attack action current in cyclic mode,
 * and each OnAttackTime callback spends one loaded round, launches a rocket and wears the launcher
 * down. OnAttackActionEnded replays the attack until AttackStopped clears Cyclic, then releases
 * the action. When the reload action ends, ammo moves from the inventory into the magazine.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Controllers.WeaponControllers;
using Assets.Scripts.Models.Items;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
	public class RocketLauncherItemController : BaseItemController
	{
		protected FireWeaponItemHolder _selectedFireWeapon;
		protected GunFireFxController _gunFireFxController;

		private ItemBase _itemRocketLauncher;
		private ItemBase _itemRocket;

		private RocketLauncherAttackAction _rocketLauncherAttackAction;
		private RocketLauncherReloadAction _rocketLauncherReloadAction;		

		/// <summary>
		/// Last value passed to OnRunModeChanged; ReloadFinished uses it to choose the run or idle
		/// animation.
		/// </summary>
		private bool _runMode;

		protected override void OnControllerEnable()
		{
			base.OnControllerEnable();
			GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Weapon");

			_rocketLauncherAttackAction = new RocketLauncherAttackAction();
			_rocketLauncherReloadAction = new RocketLauncherReloadAction();
			_rocketLauncherAttackAction.Init();
			_rocketLauncherReloadAction.Init();
			// OnControllerDisable sets this delegate to null, so each enable starts with a single
			// ReloadFinished handler.
			_rocketLauncherReloadAction.OnActionEnded += ReloadFinished;
		}

		protected override void OnControllerDisable()
		{
			base.OnControllerDisable();
			AttackStopped();
			_rocketLauncherAttackAction = null;
			_rocketLauncherReloadAction.OnActionEnded = null;
			_rocketLauncherReloadAction = null;
		}

		protected override void OnItemWasSelected(ItemHolder itemHolder)
		{
			_selectedFireWeapon = SelectedItem as FireWeaponItemHolder;
			_itemRocketLauncher = SelectedItem.Item;
			// The ammo item is looked up by the name in the launcher's Ammo property. The same
			// name is used for inventory counts and removal.
			_itemRocket = FactoryManager.ItemBasePool.GetItem(_itemRocketLauncher.Weapon.FireWeaponsProperties.Ammo);
			HandsController.InstantiatedWeapon = AssetResourcesManager.InstantiateFromReferenceScaleSaving(_itemRocketLauncher.PrefabsProperties.InHandPrefab,
				HandsController.WeaponPlacer);
			_gunFireFxController =  HandsController.InstantiatedWeapon.GetComponent<GunFireFxController>();
			HandsController.SetAnimation(HandsAnimationType.Show);

			if (Player.PlayerEquipmentController.OnAmmoChange != null)
				Player.PlayerEquipmentController.OnAmmoChange.Invoke (_itemRocketLauncher, _selectedFireWeapon.AmmoAmount, Player.InventoryController.PlayerInventory.GetAmountResourceByName (_itemRocketLauncher.Weapon.FireWeaponsProperties.Ammo), _itemRocket);
		}

		public override void AttackStarted()
		{
			base.AttackStarted();
			
			// With an empty magazine only the empty sound plays and no action starts.
			if (_selectedFireWeapon.AmmoAmount == 0)
			{
				GameManager.SoundManager.PlayGameFxForced(_itemRocketLauncher.Weapon.FireWeaponsProperties.EmptySound);			
				return;
			}
			
			// Removing before adding keeps one handler of each kind when AttackStarted is called
			// repeatedly.
			_rocketLauncherAttackAction.OnActionEnded -= OnAttackActionEnded;
			_rocketLauncherAttackAction.OnAttackTime -= OnAttack;
			_rocketLauncherAttackAction.OnActionEnded += OnAttackActionEnded;
			_rocketLauncherAttackAction.OnAttackTime += OnAttack;
			Player.CurrentPlayerAction = _rocketLauncherAttackAction;
			// OnAttackActionEnded reads this flag: while it stays true the attack animation
			// replays, and once AttackStopped clears it the next cycle end releases the action.
			_rocketLauncherAttackAction.Cyclic = true;
			_rocketLauncherAttackAction.Reset();
			HandsController.SetAnimation(HandsAnimationType.Attack);
		}

		public override void AttackStopped()
		{
			_rocketLauncherAttackAction.Cyclic = false;
		}

		/// <summary>
		/// Once Cyclic is false, both delegates are cleared, the player's current action is
		/// released, and the hands return to run or idle based on the movement controller's
		/// RunMode.
		/// </summary>
		private void OnAttackActionEnded ()
		{
			if (_rocketLauncherAttackAction.Cyclic)
			{
				HandsController.SetAnimation(HandsAnimationType.Attack);
			}
			else
			{			
    			_rocketLauncherAttackAction.OnActionEnded = null;
    			_rocketLauncherAttackAction.OnAttackTime = null;
    			Player.CurrentPlayerAction = null;
    			HandsController.SetAnimation(Player.PlayerMovementController.RunMode ? HandsAnimationType.Run : HandsAnimationType.Idle);
			}
		}

		private void OnAttack()
		{
			// Ammo can run out mid-cycle. An empty magazine clears Cyclic so the running cycle
			// ends the attack, and the return skips the wear update.
			if (_selectedFireWeapon.AmmoAmount == 0)
			{
				GameManager.SoundManager.PlayGameFxForced(_itemRocketLauncher.Weapon.FireWeaponsProperties.EmptySound);
				AttackStopped();
				return;
			}
			else
			{
				_selectedFireWeapon.AmmoAmount--;
			    if (Player.PlayerEquipmentController.OnAmmoChange != null)
				    Player.PlayerEquipmentController.OnAmmoChange.Invoke (_itemRocketLauncher, _selectedFireWeapon.AmmoAmount, Player.InventoryController.PlayerInventory.GetAmountResourceByName (_itemRocketLauncher.Weapon.FireWeaponsProperties.Ammo), _itemRocket);
				StartCoroutine (LaunchRoket ());
			}
	        UpdateItemConditionOnHit();
		}

		private IEnumerator LaunchRoket()
		{	
			GameManager.SoundManager.PlayGameFxForced(_itemRocketLauncher.Weapon.FireWeaponsProperties.ShotSound);
			var instantiatedRocket = GetRocket();
			// The ray passes through viewport point (0.5, 0.51), just above screen center. The
			// rocket spawns 2 units along it in front of the weapon placer.
			var hitRay = PlayerCamera.ViewportPointToRay(new Vector3(0.5f, 0.51f, 0));
			instantiatedRocket.transform.position = HandsController.WeaponPlacer.transform.position + hitRay.direction.normalized * 2;
			instantiatedRocket.Launch(50, hitRay.direction);
			yield return new WaitForSeconds(0.2f);
		}

		RocketController GetRocket()
		{
			// Rockets are reused from the level object pool under this key. Only when the pool
			// yields none is a new one instantiated from the ammo prefab and initialized.
			var select = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop("rocket_launcher_ammo") as RocketController;
	        if (select == null)
			{
				select = AssetResourcesManager.InstantiateFromReference(_itemRocket.PrefabsProperties.Prefab, null, false).GetComponent<RocketController>();
				select.Initialize ();
				select.BaseItemRocket = _itemRocket;
			}			
			return select;
		}			

        private void UpdateItemConditionOnHit()
		{
			if (_itemRocketLauncher != null &&_itemRocketLauncher.ConditionProperties.IsBreakable)
			{
				// Each shot lowers Condition by SelfdestroyPoints / MaxConditionPoints, clamped at
				// 0. At or below 0.05 the launcher is unequipped.
				SelectedItem.Condition -= _itemRocketLauncher.ConditionProperties.SelfdestroyPoints / _itemRocketLauncher.ConditionProperties.MaxConditionPoints;
				if (SelectedItem.Condition < 0)
				{
					SelectedItem.Condition = 0;
				}
				Player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();
		       	if (SelectedItem.Condition <= 0.05)
				{
					Player.PlayerEquipmentController.SetEmptyHands();
				}
			}
		}

		public override void ReloadClicked()
		{
			// Reload starts only when the inventory count for the ammo type is nonzero. The action
			// runs once (Cyclic false), and its end calls ReloadFinished.
			if (Player.InventoryController.PlayerInventory.GetAmountResourceByName(_itemRocketLauncher.Weapon.FireWeaponsProperties.Ammo) != 0)
			{
				Player.CurrentPlayerAction = _rocketLauncherReloadAction;
				_rocketLauncherReloadAction.Cyclic = false;
				_rocketLauncherReloadAction.Reset();
				HandsController.SetAnimation(HandsAnimationType.Reload);
				GameManager.SoundManager.PlayGameFx(_itemRocketLauncher.Weapon.FireWeaponsProperties.ReloadSound);
			}
		}

		public override void ReloadFinished()
		{
			Player.CurrentPlayerAction = null;
			HandsController.SetAnimation(_runMode ? HandsAnimationType.Run : HandsAnimationType.Idle);			
			// Fills the magazine toward MaxAmmo. For example, a gap of 1 with 3 in the inventory
			// moves 1 round, while a gap of 4 with 2 remaining takes the else branch and moves
			// both.
			var gap = _itemRocketLauncher.Weapon.FireWeaponsProperties.MaxAmmo - _selectedFireWeapon.AmmoAmount;
			if (gap == 0) return;
			var remainAmmo = Player.InventoryController.PlayerInventory.GetAmountResourceByName(_itemRocketLauncher.Weapon.FireWeaponsProperties.Ammo);
			if (remainAmmo == 0) return;
			if (gap < remainAmmo)
			{
				_selectedFireWeapon.AmmoAmount += gap;
				Player.InventoryController.PlayerInventory.RemoveAmountResourceByName(_itemRocketLauncher.Weapon.FireWeaponsProperties.Ammo,gap);
			}
			else
			{
				_selectedFireWeapon.AmmoAmount += remainAmmo;
				Player.InventoryController.PlayerInventory.RemoveAmountResourceByName(_itemRocketLauncher.Weapon.FireWeaponsProperties.Ammo, remainAmmo);
			}
			if (Player.PlayerEquipmentController.OnAmmoChange != null)
				Player.PlayerEquipmentController.OnAmmoChange.Invoke (_itemRocketLauncher, _selectedFireWeapon.AmmoAmount, Player.InventoryController.PlayerInventory.GetAmountResourceByName (_itemRocketLauncher.Weapon.FireWeaponsProperties.Ammo), _itemRocket);
		}

		public override void OnRunModeChanged(bool runMode)
		{
			_runMode = runMode;
			// Attack and reload animations are not interrupted here; their end handlers choose run
			// or idle afterwards.
			if (HandsController.LastAnimationType != HandsAnimationType.Attack && HandsController.LastAnimationType != HandsAnimationType.Reload)
			{
				HandsController.SetAnimation(runMode ? HandsAnimationType.Run : HandsAnimationType.Idle);
			}			
		}
	}
}
