/*
 * Drives hand-held melee tools and torches. On selection it picks the attack icon and spawns the
 * in-hand model. While attack is held, a cyclic MeleeAttack action runs, and at each attack moment
 * a ray from the screen centre looks for an IHitable target. A hit plays a material-specific
 * sound, applies damage, wears down breakable tools and can show the target's HP. Torches never
 * attack but lose condition every frame. OnControllerEnable must run before the attack methods,
 * because it creates the action.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
	public class MeleeItemController : BaseItemController
	{
		/// <summary>
		/// Maximum ray length in world units for a melee hit.
		/// </summary>
		private const float MELEE_ATTACK_DISTANCE = 3f;

		private ItemBase _toolItem;
		private MeleeAttack _meleeAttackAction;

		protected override void OnControllerEnable()
		{
			base.OnControllerEnable();
			GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView
				.SetScreenMode("HUD_Simple");
			// A fresh action is built on each enable. Its handlers are detached in
			// OnControllerDisable, so a discarded action cannot call back into this controller.
			_meleeAttackAction = new MeleeAttack();
			_meleeAttackAction.Init();
			_meleeAttackAction.OnAttackTime += OnMeleeAttack;
			_meleeAttackAction.OnActionEnded += OnActionEnded;
		}

		protected override void OnControllerDisable()
		{
			// AttackStopped dereferences _meleeAttackAction, so it has to run before the field is
			// set to null.
			AttackStopped();
			_meleeAttackAction.OnAttackTime -= OnMeleeAttack;
			_meleeAttackAction.OnActionEnded -= OnActionEnded;
			_meleeAttackAction = null;
			Player.CurrentPlayerAction = null;
			HandsController.SetAnimation(HandsAnimationType.Idle);
		}

		protected override void OnItemWasSelected(ItemHolder itemHolder)
		{
			_toolItem = itemHolder.Item;
			// The icon is chosen by substring on the lowercased first name. "hatchet" is checked
			// before "pickaxe", and any other name falls back to the punch icon.
			var nameLowercase = _toolItem.Names[0].ToLower();
			string attackIconName;
			if (nameLowercase.Contains("hatchet"))
			{
				attackIconName = "ActionHatchet";
			}
			else if (nameLowercase.Contains("pickaxe"))
			{
				attackIconName = "ActionPickAxe";
			}
			else //punch
			{
				attackIconName = "ActionPunch";
			}
			Player.PlayerUiController.GameScreenView.ActionButtons.AttackButton.IconSprite.spriteName = attackIconName;
			HandsController.InstantiatedWeapon = AssetResourcesManager.InstantiateFromReferenceScaleSaving(
			    _toolItem.PrefabsProperties.InHandPrefab, HandsController.WeaponPlacer);
			HandsController.SetAnimation(HandsAnimationType.Idle);
		}

		public override void AttackStarted()
		{
			// Torches ignore attack input. Their wear is handled in ManualUpdate instead.
			if (_toolItem.ItemType.SpecialItem == SpecialItemType.Torch)
			{
				return;
			}
			Player.CurrentPlayerAction = _meleeAttackAction;
			// Cyclic makes OnActionEnded restart the attack animation until AttackStopped clears
			// the flag. Reset starts the action over from its beginning.
			_meleeAttackAction.Cyclic = true;
			_meleeAttackAction.Reset();
			HandsController.SetAnimation(HandsAnimationType.Attack);
		}

		private void OnActionEnded ()
		{
			// When a swing ends, a still-cyclic action plays the attack again. Otherwise the
			// current action is released and the hands return to run or idle, depending on the
			// movement mode.
			if (_meleeAttackAction.Cyclic)
			{
				HandsController.SetAnimation(HandsAnimationType.Attack);
			}
			else 
			{
			    Player.CurrentPlayerAction = null;
			    HandsController.SetAnimation(Player.PlayerMovementController.RunMode ? HandsAnimationType.Run : HandsAnimationType.Idle);
			}
		}

		public override void AttackStopped()
		{
			// Only the flag is cleared. The current swing finishes, and OnActionEnded does the
			// cleanup.
			_meleeAttackAction.Cyclic = false;
		}

		private void OnMeleeAttack()
		{			
			// Nothing happens when the item deals no damage or the inventory interaction panel is
			// open.
			if (SelectedItem != null && SelectedItem.Item != null && SelectedItem.Item.BaseProperties.DamagePoints > 0 &&
				Player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel.IsShowing == false)
			{
				// The viewport point (0.5, 0.5) is the centre of the screen, so the ray follows
				// the player's view direction.
				var ray = PlayerCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f));
				RaycastHit hit;
                if (Player.WorldInteractionController.RaycastIgnorePlayer(ray, out hit, MELEE_ATTACK_DISTANCE))
                {
                    if (hit.collider != null)
                    {
                        GameObject hittedObj = hit.collider.gameObject;
                        var hitedBase = hittedObj.GetComponent<IHitable>();
                        // A collider without IHitable may carry a HitableReference that points to
                        // the object that takes the hit, for example a collider on a child part.
                        if (hitedBase == null)
                        { 
                            var reference = hittedObj.GetComponent<HitableReference>();                            
                            if (reference != null)
                            {
                                hitedBase = reference.HitableObject.GetComponent<IHitable>();
                            }
                        }
                        if (hitedBase != null)
                        {   
                            var matType = hitedBase.GetMaterialType();
                            PlayHitSound(matType);
                            hitedBase.Hit(SelectedItem.Item, 1, hit.point);
                            UpdateItemConditionOnHit();
                            if (hitedBase != null && hitedBase.NeedShowDamage())
                            {
                                // Current HP is clamped at zero for display. An HP of -3 against a
                                // max of 50 shows "0/50".
                                string valueText = Mathf.Max(0, hitedBase.GetCurrentHp()) + "/" + hitedBase.GetMaxHp();
                                Player.PlayerUiController.ShowDamageWidgetText(string.Empty, string.Empty, valueText);
                            }
                        }
                        else
                        {
                            // A collider with no hit target plays the same air sound as a complete
                            // miss.
                            PlayHitSound(MaterialType.None);
                        }
                    }
                }
                else
                {
                    PlayHitSound(MaterialType.None);
                }
            }
        }

        private void UpdateItemConditionOnHit()
        {
            if (_toolItem != null &&_toolItem.ConditionProperties.IsBreakable)
            {
                // Each hit removes SelfdestroyPoints / MaxConditionPoints from the condition, and
                // the result is clamped at zero.
                SelectedItem.Condition -=
                    _toolItem.ConditionProperties.SelfdestroyPoints / _toolItem.ConditionProperties.MaxConditionPoints;
                if (SelectedItem.Condition < 0)
                {
                    SelectedItem.Condition = 0;
                }
                Player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();
                // The item is unequipped at 0.05 or below, so a tool at 0.04 is put away even
                // though it is not fully broken.
                if (SelectedItem.Condition <= 0.05)
                {
                    Player.PlayerEquipmentController.SetEmptyHands();
                }
            }            
        }

        private void PlayHitSound (MaterialType matType)
		{
			if (SelectedItem.Item.BaseProperties.DamagePoints > 0)
			{
				// Material types other than the four handled below play no sound.
				var rifleProps = SelectedItem.Item.Weapon.HandyToolsProperties;
				if (matType == MaterialType.Wood)
				{
					GameManager.SoundManager.PlayGameFx(rifleProps.AttackWoodSound);
				}
				else if (matType == MaterialType.Stone)
				{
					GameManager.SoundManager.PlayGameFx(rifleProps.AttackStoneSound);
				}
				else if (matType == MaterialType.Meat)
				{
					GameManager.SoundManager.PlayGameFx(rifleProps.AttackBodySound);
				}
				else if (matType == MaterialType.None)
				{
					GameManager.SoundManager.PlayGameFx(rifleProps.AttackAirSound);
				}
			}
		}

		public override void ManualUpdate(float deltaTime)
		{
		    base.ManualUpdate(deltaTime);
			if (_toolItem.ItemType.SpecialItem == SpecialItemType.Torch)
			{
                // Torch wear is scaled by deltaTime, so the ratio is lost per second rather than
                // per hit. A 0.5 s frame removes half of it.
                SelectedItem.Condition -= _toolItem.ConditionProperties.SelfdestroyPoints / _toolItem.ConditionProperties.MaxConditionPoints * deltaTime;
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

	    public override void OnRunModeChanged(bool runMode)
	    {
	        // A running attack animation is not interrupted. OnActionEnded picks run or idle once
	        // the attack ends.
	        if (HandsController.LastAnimationType != HandsAnimationType.Attack)
	        {
	            HandsController.SetAnimation(runMode ? HandsAnimationType.Run : HandsAnimationType.Idle);
	        }
	    }
	}
}
