/*
 * Item logic for the bow. Pressing attack starts a cyclic BowAttack action that keeps firing while
 * the button is held and arrows remain in the inventory. The action raises OnAttackTime to launch
 * an arrow and OnActionEnded at the end of each cycle. There the controller either plays the
 * attack again or unhooks its handlers and returns the hands to run or idle. Arrows come from the
 * level's object pool and are built from the ammo item's prefab only when the pool returns none.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.PlayerItems.HandsControllers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions;
using UnityEngine;

namespace Assets.Scripts.Models.PlayerItems.ItemControllers
{
    public class BowItemController : BaseItemController
    {
        /// <summary>
        /// Ammo item looked up by the bow's ammo name on selection and used to build new arrows.
        /// </summary>
        private ItemBase _arrowItem;

        private ItemBase _bowItem;

        private BowAttack _bowAttackAction;

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();
            Player.PlayerUiController.GameScreenView.ActionButtons.AttackButton.IconSprite.spriteName = "ActionGunFire";
            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");

            // A fresh action is created on each enable and dropped on disable, so handlers added
            // to an earlier action do not carry over.
            _bowAttackAction = new BowAttack();
            _bowAttackAction.Init();
        }

        protected override void OnControllerDisable()
        {
            // AttackStopped is called while _bowAttackAction is still set, since it reads that
            // field.
            AttackStopped();
            _bowAttackAction = null;
            Player.CurrentPlayerAction = null;
        }

        protected override void OnItemWasSelected(ItemHolder itemHolder)
        {
            HandsController.SetAnimation(HandsAnimationType.Idle);
            _bowItem = SelectedItem.Item;
            _arrowItem = FactoryManager.ItemBasePool.GetItem(_bowItem.Weapon.BowProperties.Ammo);
        }

        public override void AttackStarted()
        {
            int ammoCount = Player.InventoryController.PlayerInventory.GetAmountResourceByName(_bowItem.Weapon.BowProperties.Ammo);
            // With no arrows the attack never starts, so no handlers are added and the current
            // player action stays unchanged.
            if (ammoCount <= 0)
            {
                Player.PlayerUiController.ShowLogText(Localization.Get("ui-no_arrow"));
                return;
            }

            _bowAttackAction.OnAttackTime += OnAttack;
            _bowAttackAction.OnActionEnded += OnActionActionEnded;

            Player.CurrentPlayerAction = _bowAttackAction;
            // Cyclic keeps the action repeating until AttackStopped clears it or the arrows run
            // out.
            _bowAttackAction.Cyclic = true;
            _bowAttackAction.Reset();
            HandsController.SetAnimation(HandsAnimationType.Attack);
        }

        public override void AttackStopped()
        {
            _bowAttackAction.Cyclic = false;
        }

        private void OnActionActionEnded()
        {
            // Running out of arrows mid-volley clears Cyclic here, so the branch below ends the
            // attack instead of repeating it.
            int ammoCount = Player.InventoryController.PlayerInventory.GetAmountResourceByName(_bowItem.Weapon.BowProperties.Ammo);
            if (ammoCount <= 0)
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
                // Assigning null removes every handler, so the next AttackStarted begins with a
                // clean action.
                _bowAttackAction.OnActionEnded = null;
                _bowAttackAction.OnAttackTime = null;
                Player.CurrentPlayerAction = null;

                if (Player.PlayerMovementController.RunMode)
                {
                    HandsController.SetAnimation(HandsAnimationType.Run);
                }
                else
                {
                    HandsController.SetAnimation(HandsAnimationType.Idle);
                }
            }
        }

        private void OnAttack()
        {
            StartCoroutine(LaunchArrow());
        }

        private IEnumerator LaunchArrow()
        {
            GameManager.SoundManager.PlayGameFxForced(_bowItem.Weapon.BowProperties.ShotSound);

            BowHandsController bowHands = HandsController as BowHandsController;
            bowHands.ArrowObject.SetActive(false);
            ArrowController instantiatedArrow = GetArrow();
            // The ray passes through the viewport centre (0.5, 0.5), so the arrow starts at the
            // camera and flies toward the screen centre with a speed argument of 100.
            Ray hitRay = PlayerCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
            instantiatedArrow.transform.position = hitRay.origin;
            instantiatedArrow.LaunchArrow(100f, hitRay.direction);
            Player.InventoryController.PlayerInventory.RemoveAmountResourceByName(_bowItem.Weapon.BowProperties.Ammo, 1);


            // The arrow model in the hands stays hidden for 0.2 seconds after the shot, then
            // reappears.
            yield return new WaitForSeconds(0.2f);
            bowHands.ArrowObject.SetActive(true);
        }

        private ArrowController GetArrow()
        {
            // The pool is asked for the "bow_arrow" key. A pooled arrow is reused as it is, while
            // a new one is initialized and given the ammo item.
            ArrowController arrow = GameManager.Instance.DataManager.MainGameLogic.LevelManager.ObjectPoolController.Pop(@"bow_arrow") as ArrowController;
            if (arrow == null)
            {
                arrow = AssetResourcesManager.InstantiateFromReference(_arrowItem.PrefabsProperties.Prefab).GetComponent<ArrowController>();
                arrow.Initialize();
                arrow.BaseArrowItem = _arrowItem;
            }

            return arrow;
        }

        public override void OnRunModeChanged(bool runMode)
        {
            // Run and idle switches are skipped while the last animation is Attack, so a shot in
            // progress is not cut off.
            if (HandsController.LastAnimationType != HandsAnimationType.Attack)
            {
                if (runMode)
                {
                    HandsController.SetAnimation(HandsAnimationType.Run);
                }
                else
                {
                    HandsController.SetAnimation(HandsAnimationType.Idle);
                }
            }
        }
    }
}
