/*
 * Drives bow shooting. On enable it builds a BowAttack action and sets the HUD and attack icon,
 * and on selection it looks up the arrow item by the bow's ammo name. AttackStarted checks the
 * inventory for arrows, subscribes to the action's attack-time and end events, makes the action
 * the player's current action and loops it. Each attack time launches an arrow. Each action end
 * either repeats the attack animation or, once looping has stopped, unsubscribes and returns the
 * hands to idle or run.
 */
using System.Collections;
using Controllers;
using Controllers.Characters.PlayerControllers.PlayerActions;
using Controllers.World.Base;
using Models.Items;
using Models.PlayerItems.HandsControllers;
using Tools;
using UI.UiHelpScripts;
using UnityEngine;

namespace Models.PlayerItems.ItemControllers
{
    public class BowItemController : BaseItemController
    {
        private ItemBase _arrowItem;
        private ItemBase _bowItem;
        private BowAttack _bowAttackAction;

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();
            Player.PlayerUiController.GameScreenView.ActionButtons.AttackButton.IconSprite.spriteName = "ActionGunFire";
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
            _bowAttackAction = new BowAttack();
            _bowAttackAction.Init();
            // _attackButtonView is the same attack button, assigned in EnableController just
            // before this hook, so ActionBow is the icon left showing.
            _attackButtonView.IconSprite.spriteName = "ActionBow";
        }

        protected override void OnControllerDisable()
        {
            // Looping is turned off before the action is dropped and the player's current action
            // is cleared.
            AttackStopped();
            _bowAttackAction = null;
            Player.CurrentPlayerAction = null;
            _attackButtonView.IconSprite.spriteName = string.Empty;
        }

        protected override void OnItemWasSelected(ItemHolder itemHolder)
        {
            HandsController.SetAnimation(HandsAnimationType.Idle);
            // ItemWasSelected sets SelectedItem before this hook, so it holds the bow just chosen.
            _bowItem = SelectedItem.Item;
            _arrowItem = FactoryManager.ItemBasePool.GetItem(_bowItem.Weapon.BowProperties.Ammo);
            Player.PlayerEquipmentController.EnableAutoAimButton(false);
        }

        public override void AttackStarted()
        {
            var amount = Player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName(_bowItem.Weapon.BowProperties.Ammo);
            // With no arrows the attack never starts, and a localized message is shown instead.
            if (amount <= 0)
            {
                Player.PlayerUiController.ShowLogText(Localization.Get("ui-no_arrow"));
                return;
            }
            _bowAttackAction.OnAttackTime += OnAttack ;
            _bowAttackAction.OnActionEnded += OnActionActionEnded;
            Player.CurrentPlayerAction = _bowAttackAction;
            // Cyclic keeps the action repeating until AttackStopped clears it.
            _bowAttackAction.Cyclic = true;
            _bowAttackAction.Reset();
            HandsController.SetAnimation(HandsAnimationType.Attack);
        }

        public override void AttackStopped()
        {
            // This only ends looping. The current cycle finishes, and OnActionActionEnded does the
            // cleanup.
            _bowAttackAction.Cyclic = false;
        }

        private void OnActionActionEnded()
        {
            var amount = Player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName(_bowItem.Weapon.BowProperties.Ammo);
            // Running out of arrows in the middle of a loop stops looping, so the code below takes
            // the cleanup path.
            if (amount <= 0)
            {
                Player.PlayerUiController.ShowLogText(Localization.Get("ui-no_arrow"));
                AttackStopped();
            }
            if (_bowAttackAction.Cyclic)
            {
                HandsController.SetAnimation(HandsAnimationType.Attack);
            }
            else
            {
                // Clearing both delegates undoes the subscriptions made in AttackStarted, so the
                // next start adds them fresh.
                _bowAttackAction.OnActionEnded = null;
                _bowAttackAction.OnAttackTime = null;
                Player.CurrentPlayerAction = null;
                // The hands return to run or idle according to the movement controller's current
                // run mode.
                HandsController.SetAnimation(!Player.PlayerMovementController.RunMode ? HandsAnimationType.Idle
                        : HandsAnimationType.Run);
            }
        }

        private void OnAttack()
        {
            StartCoroutine(LaunchArrow());
        }

        private IEnumerator LaunchArrow()
        {
            GameManager.SoundManager.PlayGameFxForced(_bowItem.Weapon.BowProperties.ShotSound);
            var bowHands = (HandsController as BowHandsController);
            // The bow's own arrow object stays hidden for 0.2 seconds after the launch and is then
            // shown again.
            bowHands.ArrowObject.SetActive(false);

            var instantiatedArrow = GetArrow();

            // Viewport point (0.5, 0.5) is the centre of the view, so the arrow starts at the
            // camera and flies along that ray.
            Ray hitRay = PlayerCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f));
            instantiatedArrow.transform.position = hitRay.origin;

            instantiatedArrow.LaunchArrow(100f, hitRay.direction);
            // Each launch removes one arrow of the bow's ammo type from the inventory.
            Player.GlobalPlayer.InventoryController.PlayerInventory.RemoveAmountResourceByName(_bowItem.Weapon.BowProperties.Ammo, 1);
            yield return new WaitForSeconds(0.2f);
            bowHands.ArrowObject.SetActive(true);
        }

        private ArrowController GetArrow()
        {
            var instantiatedArrow = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop("bow_arrow") as ArrowController;

            // Arrows are reused from the pool under the key bow_arrow. A new one is instantiated
            // from the arrow item's prefab, initialized and linked to the arrow item only when the
            // pool returns nothing.
            if (instantiatedArrow == null)
            {
                instantiatedArrow = AssetResourcesManager.InstantiateFromReference(_arrowItem.PrefabsProperties.Prefab).GetComponent<ArrowController>();
                instantiatedArrow.Initialize();
                instantiatedArrow.BaseArrowItem = _arrowItem;
            }

            return instantiatedArrow;
        }

        public override void OnRunModeChanged(bool runMode)
        {
            // While the last animation is the attack, it is kept. Otherwise a run-mode change
            // swaps the hands between idle and run.
            if(HandsController.LastAnimationType!=HandsAnimationType.Attack)
            HandsController.SetAnimation(!runMode ? HandsAnimationType.Idle
                                                 : HandsAnimationType.Run);
        }
    }
}
