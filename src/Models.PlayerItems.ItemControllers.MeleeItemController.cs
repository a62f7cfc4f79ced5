/*
 * Drives melee tools and torches held in the player's hands. Enabling creates a MeleeAttack action
 * and subscribes to its attack-time and end events. AttackStarted makes it the player's current
 * action in cyclic mode, and each attack-time event raycasts from the screen centre and hits
 * whatever IHitable it finds. Each end event either replays the attack or, once AttackStopped has
 * cleared the cyclic flag, returns the hands to run or idle. Tools lose condition per hit and
 * torches per second in ManualUpdate, and either one empties the player's hands near zero.
 * Disabling unsubscribes and drops the action, so a fresh one is built on every enable.
 */
using Controllers;
using Controllers.Characters.PlayerControllers.PlayerActions;
using Controllers.World.Base;
using Models.Items;
using UnityEngine;
// ReSharper disable SuggestVarOrType_SimpleTypes

namespace Models.PlayerItems.ItemControllers
{
    public class MeleeItemController : BaseItemController
    {
        /// <summary>
        /// Reach of the melee raycast in world units.
        /// </summary>
        private const float MELEE_ATTACK_DISTANCE = 3f;
        /// <summary>
        /// Set on selection and read by AttackStarted, ManualUpdate, condition wear and the disable
        /// hook.
        /// </summary>
        private ItemBase _toolItem;

        private MeleeAttack _meleeAttackAction;

        protected override void OnControllerEnable()
        {
            base.OnControllerEnable();

            GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode(
                "HUD_Simple");

            _meleeAttackAction = new MeleeAttack();
            _meleeAttackAction.Init();
            _meleeAttackAction.OnAttackTime += OnMeleeAttack;
            _meleeAttackAction.OnActionEnded += OnActionEnded;

            _attackButtonView.IconSprite.spriteName = "ActionPunch";
        }

        protected override void OnItemWasSelected(ItemHolder itemHolder)
        {
            _toolItem = itemHolder.Item;

            // The icon is chosen from the lowercase first name; a name that matches none of the
            // checks keeps the punch icon set in the enable hook.
            string itemName = _toolItem.Names[0].ToLower();

            if (itemName.Contains("pickaxe"))
            {
                _attackButtonView.IconSprite.spriteName = "ActionPickAxe";
            }
            else if (itemName.Contains("hatchet"))
            {
                _attackButtonView.IconSprite.spriteName = "ActionHatchet";
            }
            else if (itemName.Contains("torch"))
            {
                // A torch does not attack, so its custom sound starts here and the attack button
                // is hidden; the disable hook uses the same name test to stop the sound and show
                // the button again.
                SoundManager.Instance.PlayGameFxForced(_toolItem.Weapon.HandyToolsProperties.CustomSound, 0f, 0.2f, true);
                _attackButtonView.gameObject.SetActive(false);
            }

            HandsController.InstantiatedWeapon =
                AssetResourcesManager.InstantiateFromReferenceScaleSaving(_toolItem.PrefabsProperties.InHandPrefab,
                                                                          HandsController.WeaponPlacer);
            HandsController.SetAnimation(HandsAnimationType.Idle);

            if (Player.PlayerEquipmentController.AutoAimEnabled)
            {
                // Melee auto-aim uses a squared distance of 45, about 6.7 units, with a snap angle
                // of 60; the disable hook sets the angle back to 15 but leaves the distance.
                Player.PlayerAutoAimController.AutoAimSqrDistance = 45f;
                Player.PlayerAutoAimController.SnapAngle = 60;

                Player.PlayerEquipmentController.EnableAutoAimButton(true);
            }
        }

        public override void AttackStarted()
        {
            // Torches are detected here by their special item type, not by name as in selection.
            if (_toolItem.ItemType.SpecialItem == SpecialItemType.Torch)
            {
                return;
            }

            Player.CurrentPlayerAction = _meleeAttackAction;
            // Cyclic keeps swings repeating while the button is held; Reset restarts the action
            // before the first swing.
            _meleeAttackAction.Cyclic = true;
            _meleeAttackAction.Reset();

            HandsController.SetAnimation(HandsAnimationType.Attack);
        }

        private void OnActionEnded()
        {
            // Runs at the end of each swing: while cyclic, the next swing starts; after
            // AttackStopped, the player action is released and the hands go to run or idle.
            if (_meleeAttackAction.Cyclic)
            {
                HandsController.SetAnimation(HandsAnimationType.Attack);
            }
            else
            {
                Player.CurrentPlayerAction = null;
                HandsController.SetAnimation(Player.PlayerMovementController.RunMode
                                                 ? HandsAnimationType.Run
                                                 : HandsAnimationType.Idle);
            }
        }

        public override void AttackStopped()
        {
            // Only clears the flag, so the swing in progress is allowed to end and OnActionEnded
            // then stops the loop.
            _meleeAttackAction.Cyclic = false;
        }

        private void OnMeleeAttack()
        {
            // No hit is made for items without damage, or while the inventory interaction panel is
            // open.
            if (SelectedItem != null && SelectedItem.Item != null &&
                SelectedItem.Item.BaseProperties.DamagePoints > 0f && !Player.PlayerUiController
                                                                              .GameScreenView
                                                                              .PlayerInventoryInteractionPanel
                                                                              .IsShowing)
            {
                // The ray goes through the viewport centre, reaches MELEE_ATTACK_DISTANCE and
                // ignores the player's own colliders.
                Ray ray = PlayerCamera.ViewportPointToRay(new UnityEngine.Vector3(0.5f, 0.5f, 0f));
                RaycastHit hitInfo;

                if (Player.WorldInteractionController.RaycastIgnorePlayer(ray, out hitInfo, MELEE_ATTACK_DISTANCE))
                {
                    if (hitInfo.collider != null)
                    {
                        GameObject hitObject = hitInfo.collider.gameObject;
                        IHitable hitable = hitObject.GetComponent<IHitable>();
                        // An object may carry a HitableReference instead of an IHitable; the
                        // reference points at the object that takes the hit.
                        if (hitable == null)
                        {
                            HitableReference hr = hitObject.GetComponent<HitableReference>();
                            if (hr != null)
                            {
                                hitable = hr.HitableObject.GetComponent<IHitable>();
                            }
                        }

                        if (hitable != null)
                        {
                            MaterialType matType = hitable.GetMaterialType();
                            PlayHitSound(matType);
                            // The hit uses the item itself, a factor of 1 and the exact hit point;
                            // condition wears only when an IHitable was found.
                            hitable.Hit(SelectedItem.Item, 1f, hitInfo.point);
                            UpdateItemConditionOnHit();

                            if (hitable != null && hitable.NeedShowDamage())
                            {
                                // Current hp is clamped at zero for display, so hp -5 of 100 shows
                                // as "0/100".
                                string damageStr = UnityEngine.Mathf.Max(0f, hitable.GetCurrentHp()) + "/" +
                                                   hitable.GetMaxHp();
                                Player.PlayerUiController.ShowDamageWidgetText(string.Empty, string.Empty, damageStr);
                            }
                        }
                        else
                        {
                            // A collider with no hitable plays the same air sound as a miss.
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
            if (_toolItem != null)
            {
                if (_toolItem.ConditionProperties.IsBreakable)
                {
                    // Wear per hit is SelfdestroyPoints over MaxConditionPoints. With a ratio of
                    // 0.03, condition 0.1 goes to 0.07 and then 0.04, and the second hit empties
                    // the hands because 0.04 is at or below 0.05.
                    SelectedItem.Condition -=
                        _toolItem.ConditionProperties.SelfdestroyPoints / _toolItem.ConditionProperties.MaxConditionPoints;

                    if (SelectedItem.Condition < 0)
                    {
                        SelectedItem.Condition = 0;
                    }

                    // Refresh shows the new condition in the quick slots.
                    Player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();

                    if (SelectedItem.Condition <= 0.05)
                    {
                        Player.PlayerEquipmentController.SetEmptyHands();
                    }
                }
            }
        }

        private void PlayHitSound(MaterialType matType)
        {
            // Items without damage make no hit sound; a material other than the four listed plays
            // nothing.
            if (SelectedItem.Item.BaseProperties.DamagePoints > 0f)
            {
                ItemPropertiesHandyTools instHandyTools = SelectedItem.Item.Weapon.HandyToolsProperties;

                if (matType == MaterialType.Wood)
                {
                    GameManager.SoundManager.PlayGameFx(instHandyTools.AttackWoodSound);
                }
                else if (matType == MaterialType.Stone)
                {
                    GameManager.SoundManager.PlayGameFx(instHandyTools.AttackStoneSound);
                }
                else if (matType == MaterialType.Meat)
                {
                    GameManager.SoundManager.PlayGameFx(instHandyTools.AttackBodySound);
                }
                else if (matType == MaterialType.None)
                {
                    GameManager.SoundManager.PlayGameFx(instHandyTools.AttackAirSound);
                }
            }
        }

        public override void ManualUpdate(float deltaTime)
        {
            base.ManualUpdate(deltaTime);

            // Torches burn down over time: the per-hit ratio is scaled by deltaTime. A ratio of
            // 0.01 costs 0.01 per second, so a torch at condition 1 reaches the 0.05 cutoff after
            // about 95 seconds.
            if (_toolItem.ItemType.SpecialItem == SpecialItemType.Torch)
            {
                SelectedItem.Condition -=
                    _toolItem.ConditionProperties.SelfdestroyPoints /
                    _toolItem.ConditionProperties.MaxConditionPoints * deltaTime;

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
            // A running swing is not interrupted; the next OnActionEnded then picks run or idle.
            if (HandsController.LastAnimationType != HandsAnimationType.Attack)
            {
                HandsController.SetAnimation(runMode ? HandsAnimationType.Run : HandsAnimationType.Idle);
            }
        }

        protected override void OnControllerDisable()
        {
            // Stops the attack loop before unsubscribing, then clears the player's current action
            // directly.
            AttackStopped();

            _meleeAttackAction.OnAttackTime -= OnMeleeAttack;
            _meleeAttackAction.OnActionEnded -= OnActionEnded;
            _meleeAttackAction = null;

            Player.CurrentPlayerAction = null;

            HandsController.SetAnimation(HandsAnimationType.Idle);

            _attackButtonView.IconSprite.spriteName = string.Empty;

            if (_toolItem.Names[0].ToLower().Contains("torch"))
            {
                SoundManager.Instance.StopGameFx(_toolItem.Weapon.HandyToolsProperties.CustomSound);
                _attackButtonView.gameObject.SetActive(true);
            }

            Player.PlayerAutoAimController.SnapAngle = 15;
        }
    }
}
