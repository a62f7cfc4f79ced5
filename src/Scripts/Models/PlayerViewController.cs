/*
 * Builds and drives the first-person player: Init creates the Inventory, adds the HUD under the
 * first NGUI UIRoot, and creates the inventory, box and equipment panels. OnUpdate does nothing
 * until Init has finished, and each frame it then decays survival stats, drains health, switches
 * to the death or sleep view, advances the current player action, polls keyboard and use-button
 * input, refreshes the interaction label, and positions the construction preview. On-screen button
 * handlers cast a 5-unit ray from the screen centre to find what the player targets. They share
 * state with OnUpdate through _currentMoveableObj, _currentUsableObj, _currentPlayerAction and the
 * hand, ground-placement and construction objects. UseItem creates those objects and
 * ClearHandObjPlacers destroys them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.PlayerActions;
using Assets.Scripts.Controllers.CraftResources;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MapConstructions;
using Assets.Scripts.UI;
using Assets.Scripts.UI.HUD;
using Assets.Scripts.UI.InventoryControllers;
using Assets.Scripts.Models.Items.Weapon;
using Assets.Scripts.Models.Items.Recipes;
using Assets.Scripts.Utils;
using Assets.Scripts.Models.Items.ItemEffects;
using UnityEngine;

namespace Assets.Scripts.Models {
    /// <summary>
    /// Class that handles player logic on gui side
    /// </summary>
    public class PlayerViewController : Character {
        #region Prefab refs

        /// <summary>
        /// Hud prefab which will show on player's screen
        /// </summary>
        public GameObject HudPrefab;

        /// <summary>
        /// Inventory panel prefab which will show on player's screen
        /// </summary>
        public GameObject InventoryPanelPrefab;

        /// <summary>
        /// Inventory panel prefab which will show on player's screen
        /// </summary>
        public GameObject InventoryBoxPanelPrefab;

        /// <summary>
        /// Craft panel prefab which will show on player's screen
        /// </summary>
        public GameObject CraftPanelPrefab;

        /// <summary>
        /// Equipment panel prefab which will show on player's screen
        /// </summary>
        public GameObject EquipmentPanelPrefab;

        /// <summary>
        /// Ingame options panel prefab which will show on player's screen
        /// </summary>
        public GameObject IngameOptionsPanelPrefab;

        #endregion

        /// <summary>
        /// Point where player drops objects
        /// </summary>
        public GameObject DropObjectSpawnPlace;

        #region Animations

        /// <summary>
        /// Object which hold weapon
        /// </summary>
        public GameObject WeaponPlacer;

        /// <summary>
        /// Object which hold bow
        /// </summary>
        public GameObject BowPlacer;

        /// <summary>
        /// Animation for bow
        /// </summary>
        public Animation BowPlacerAnimation;

        /// <summary>
        /// Hand attack contact point
        /// </summary>
        public BoxCollider HandWeaponContactPoint;

        /// <summary>
        /// Object which hold hands
        /// </summary>
        public Animator HandsAnimator;

        #endregion

        /// <summary>
        /// Prev item
        /// </summary>
        public ItemBase PrevSelectedItem;

        /// <summary>
        /// Height mod for construction
        /// </summary>
        public float ConstructionHeightMod;

        /// <summary>
        /// A coroutine for blood animation
        /// </summary>
        private Coroutine _bloodAnimationCoroutine;

        #region Scripts refs

        /// <summary>
        /// Camera interface
        /// </summary>
        private UICamera _cameraInterface;

        /// <summary>
        /// Game manager
        /// </summary>
        public GameManager GameManager { get; private set; }

        /// <summary>
        /// Equipment panel
        /// </summary>
        public EquipmentPanel EquipmentPanel { get; private set; }

        /// <summary>
        /// Inventory panel
        /// </summary>
        public InventoryPanel InventoryPanel { get; private set; }

        /// <summary>
        /// Inventory panel
        /// </summary>
        public InventoryPanel InventoryBoxPanel { get; private set; }

        /// <summary>
        /// Quickslots panel
        /// </summary>
        public QuickslotsPanel QuickslotsPanel { get; private set; }

        /// <summary>
        /// Main hud script ref
        /// </summary>
        public PlayerMainHUD MainHud { get; private set; }

        /// <summary>
        /// Move controller ref
        /// </summary>
        public FpsControls MoveController { get; private set; }

        /// <summary>
        /// Keyboard input controller
        /// </summary>
        private KeyboardInputController _keyboardInputController;

        #endregion

        #region Local vars

        /// <summary>
        /// Initialization flag
        /// </summary>
        private bool _initialized;

        #endregion

        #region Player state flags

        /// <summary>
        /// Interactive object whose Use() last returned true in UseButtonClicked; the next click
        /// calls Use() on it again and clears it, without casting a new ray.
        /// </summary>
        private Interactive.IBaseInteractive _currentUsableObj;

        /// <summary>
        /// Object which player carries
        /// </summary>
        private Interactive.IMoveable _currentMoveableObj;

        /// <summary>
        /// Use button press state
        /// </summary>
        private bool _useButtonPressed;

        /// <summary>
        /// Use button press time
        /// </summary>
        private float _useButtonPressTime;

        #region Attack vars

        /// <summary>
        /// Used for execution of attack action
        /// </summary>
        private float _currentAttackTime;

        /// <summary>
        /// Current player action
        /// </summary>
        private BasePlayerAction _currentPlayerAction;

        /// <summary>
        /// Last respawn time
        /// </summary>
        private DateTime _lastRespawnTime;

        #endregion
        #endregion

        #region List<>

        /// <summary>
        /// Get all near craft resource spawners
        /// </summary>
        public List<CraftResourceSpawner> NearResourceSpawners = new List<CraftResourceSpawner>();
        #endregion

        #region Public fields

        /// <summary>
        /// Returns true if player dead, false otherwise
        /// </summary>
        public bool IsDead { get; private set; }

        /// <summary>
        /// Returns true if player sleeping, false otherwise
        /// </summary>
        public bool IsSleeping { get; private set; }

        /// <summary>
        /// Returns flag is player in construction mode
        /// </summary>
        public bool IsConstructionMode { get; private set; }

        /// <summary>
        /// True if player dive
        /// </summary>
        public bool IsUnderWater { get; set; }

        /// <summary>
        /// Is attack audio played
        /// </summary>
        public bool AttackPlayed { get; set; }

        /// <summary>
        /// Weapon interaction point script
        /// </summary>
        public WeaponInteractionPoint WeaponInteractionPoint { get; private set; }

        /// <summary>
        /// The audio clip to be played on hit
        /// </summary>
        public AudioClip HurtSound;

        /// <summary>
        /// Blood animation plaied flag
        /// </summary>
        public bool BloodAnimationPlayed {get; set;}

        #endregion

        #region Ray casting props

        /// <summary>
        /// Seconds left before the next interaction-label raycast in OnUpdate; it counts down by
        /// deltaTime and is reset to 1, so the label refreshes about once per second, the first
        /// time about one second after start.
        /// </summary>
        private float _raycastTimer = 1f;

        #endregion

        /// <summary>
        /// Use button press time treshold
        /// </summary>
        private float _useButtonPressTreshold = 1f;

        #region Methods

        /// <summary>
        /// Order matters: the Inventory must exist before the quickslots and inventory panels
        /// receive it, and the HUD must exist before QuickslotsPanel is looked up inside it.
        /// gameManager is dereferenced through DisplayManager, so a null argument cannot complete
        /// this method.
        /// </summary>
        public override void Init(GameManager gameManager = null) {
            base.Init(gameManager);
            GameManager = gameManager;
            Inventory = new Inventory();
            Inventory.Init();

            // Needs at least one NGUI UIRoot in the scene; the HUD becomes its child rather than a
            // child of the player, which is why OnDestroy removes it explicitly.
            MainHud = NGUITools.AddChild(UIRoot.list[0].gameObject, HudPrefab).GetComponent<PlayerMainHUD>();
            MainHud.Init(GameManager,this);

            QuickslotsPanel = MainHud.GetComponentInChildren<QuickslotsPanel>();
            QuickslotsPanel.Init(GameManager);
            QuickslotsPanel.SetInventory(Inventory);

            // Each panel is shown once through DisplayManager so it is created and initialised,
            // then hidden at once; later handlers only toggle it with Show and Hide.
            InventoryPanel = GameManager.DisplayManager.ShowView(InventoryPanelPrefab) as InventoryPanel;
            InventoryPanel.Init(GameManager);
            InventoryPanel.SetInventory(Inventory);
            //WE SHOULD HIDE ALL NON MENU CONTROLLERS!!!
            InventoryPanel.Hide();

            // The box panel gets no inventory here; UseButtonClicked assigns the inventory of
            // whichever InventoryBox the player targets before showing it.
            InventoryBoxPanel = GameManager.DisplayManager.ShowView(InventoryBoxPanelPrefab) as InventoryPanel;
            InventoryBoxPanel.Init(GameManager);
            InventoryBoxPanel.Hide();

            EquipmentPanel = GameManager.DisplayManager.ShowView(EquipmentPanelPrefab) as EquipmentPanel;
            EquipmentPanel.Init(GameManager);
            EquipmentPanel.Hide();

            MoveController = GetComponent<FpsControls>();
            // OnMeleeAttack emits sawdust or blood particles through this component found on the
            // hand contact collider.
            WeaponInteractionPoint = HandWeaponContactPoint.GetComponent<WeaponInteractionPoint>();
            // IsConstructionMode is still false here, so every registered foundation controller is
            // told construction mode is off.
            EnableConstructionMode(IsConstructionMode);
            ConstructionHeightMod = 0f;
            // Set last, so OnUpdate cannot touch MainHud, MoveController or the panels before all
            // of them exist.
            _initialized = true;
        }

        /// <summary>
        /// protection is the percentage of damage that gets through. It starts at 100, and each of
        /// boots, vest, hat and pants whose effect is ItemEffectDamageResistance lowers it by that
        /// effect's EffectPoints.
        /// </summary>
        public void MakeDamage(float damage) {
            var protection = 100f;
            if(Inventory.BootsSlot!=null && Inventory.BootsSlot.Item != null && Inventory.BootsSlot.Item.ItemEffect is ItemEffectDamageResistance) {
                protection -= Inventory.BootsSlot.Item.ItemEffect.EffectPoints;
            }
            if(Inventory.VestSlot != null && Inventory.VestSlot.Item != null && Inventory.VestSlot.Item.ItemEffect is ItemEffectDamageResistance) {
                protection -= Inventory.VestSlot.Item.ItemEffect.EffectPoints;
            }
            if(Inventory.HatSlot != null && Inventory.HatSlot.Item != null && Inventory.HatSlot.Item.ItemEffect is ItemEffectDamageResistance) {
                protection -= Inventory.HatSlot.Item.ItemEffect.EffectPoints;
            }
            if(Inventory.PantsSlot != null && Inventory.PantsSlot.Item != null && Inventory.PantsSlot.Item.ItemEffect is ItemEffectDamageResistance) {
                protection -= Inventory.PantsSlot.Item.ItemEffect.EffectPoints;
            }
            // Example: damage 20 with boots worth 10 and a vest worth 30 gives protection 60, so
            // Health drops by 20 * 60 * 0.01 = 12.
            Health = Health - damage*protection*0.01f;
            // The blood effect and hurt sound play on every call, even when the final damage is
            // zero.
            ShowDamageEffect();
        }

        /// <summary>
        /// Show blood effect when damaged
        /// </summary>
        public void ShowDamageEffect() {
            // A blood animation already running is stopped first, so only one coroutine drives the
            // sprite's alpha; the new run starts again from alpha 0.
            if (BloodAnimationPlayed) {
                if (_bloodAnimationCoroutine != null) {
                    BloodAnimationPlayed = false;
                    StopCoroutine(_bloodAnimationCoroutine);
                }
            }
            _bloodAnimationCoroutine = StartCoroutine(ShowDamageEffectAnimation());
        }


        /// <summary>
        /// Stop blood effect
        /// </summary>
        public void StopDamageEffect() {
            // Only stops a running coroutine and clears the flag; the sprite's active state and
            // alpha stay as they were at that moment.
            if (BloodAnimationPlayed) {
                if (_bloodAnimationCoroutine != null) {
                    BloodAnimationPlayed = false;
                    StopCoroutine(_bloodAnimationCoroutine);
                }
            }
        }

        /// <summary>
        /// Show damage effect animation
        /// </summary>
        private IEnumerator ShowDamageEffectAnimation() {
            // Set before anything else so ShowDamageEffect and StopDamageEffect can tell that this
            // coroutine is running.
            BloodAnimationPlayed = true;
            GameManager.SoundManager.PlaySound("player_hurt");
            if (!MainHud.BloodEffectSprite.gameObject.activeSelf) {
                MainHud.BloodEffectSprite.gameObject.SetActive(true);
            }
            var blood = MainHud.BloodEffectSprite;
            // The sprite fades in to full alpha over 0.2 s, then out over 0.4 s, and is
            // deactivated after about 0.6 s in total.
            blood.alpha = 0f;
            TweenAlpha.Begin(blood.gameObject, 0.2f, 1f);
            // Each wait equals its tween duration, so the fade-out starts only after the fade-in
            // finishes.
            yield return new WaitForSeconds(0.2f);

            TweenAlpha.Begin(blood.gameObject, 0.4f, 0f);
            yield return new WaitForSeconds(0.4f);
            MainHud.BloodEffectSprite.gameObject.SetActive(false);
            BloodAnimationPlayed = false;
        }

        /// <summary>
        /// Refresh player's energy
        /// </summary>
        public void RefreshPlayerEnergy(TimeSpan timeSinceLastLogout, bool onBed) {
            // 100 / 3600 energy per second refills an empty bar in one hour of offline time, or in
            // 30 minutes on a bed. Example: 45 minutes (2700 s) gives 75 energy, while on a bed it
            // gives 150, which the clamp below cuts to 100.
            var energyPerSecond = 100f/(60f*60f);
            if(onBed) {
                //if player sleeps on bed restore energy twice as fast
                energyPerSecond *= 2f;
            }
            Energy += (float)timeSinceLastLogout.TotalSeconds * energyPerSecond;
            if(Energy > 100f) {
                Energy = 100f;
            }
            // The localized format string receives the Days, Hours and Minutes components of the
            // elapsed span, in that order.
            string notifyTxt = string.Format(Localization.Get("fell_asleep_time"), timeSinceLastLogout.Days, timeSinceLastLogout.Hours, timeSinceLastLogout.Minutes);
            MainHud.InfoLog.ShowText(notifyTxt);
        }

        /// <summary>
        /// The early returns set what runs in a frame: nothing before Init or after death, and only
        /// the wake-up check while asleep, which also skips base.OnUpdate and stat decay.
        /// </summary>
        protected override void OnUpdate(float deltaTime) {
            #region Pre flags-chk statements

            // Init sets this flag last, so every later step may assume the HUD, panels and
            // MoveController exist.
            if(!_initialized) {
                return;
            }

            if(IsDead) {
                return;
            }

            // Waking needs Energy above 5. This method never raises Energy while asleep, so the
            // increase has to come from a call such as RefreshPlayerEnergy; the HUD hidden on
            // falling asleep is then reactivated and movement unlocked.
            if(IsSleeping) {
                if(Energy > 5f) {
                    IsSleeping = false;
                    MainHud.gameObject.SetActive(true);
                    MoveController.Locked = false;
                }else {
                    return;
                }
            }

            #endregion

            #region Player stats

            // The base update runs only for an initialised, living and awake player.
            base.OnUpdate(deltaTime);

            //reduce player energy
            if(Energy > 0f) {
                // Decay uses Time.deltaTime: energy falls 0.06 per second, so 100 lasts about 28
                // minutes. A stat can dip just below zero for one frame before the else branch
                // clamps it on the next frame.
                Energy -= Time.deltaTime * 0.06f;
            }else {
                Energy = 0f;
            }
            //reduce hunger value
            if(Hunger > 0f) {
                // Hunger falls 0.02 per second, so a full 100 lasts about 83 minutes.
                Hunger -= Time.deltaTime * 0.02f;
            }else {
                Hunger = 0f;
            }
            //reduce player thirst
            if(Thirst > 0f) {
                // Thirst falls 0.035 per second, so a full 100 lasts about 48 minutes.
                Thirst -= Time.deltaTime * 0.035f;
            }else {
                Thirst = 0f;
            }
            // These checks run after the decrements, so a stat that just crossed zero already
            // counts as depleted this frame.
            if(Hunger <= 0f) {//player is starving
                Health -= deltaTime*HungerLifeDecSpeed;
            }
            if(Thirst <= 0f) {
                Health -= deltaTime*ThirstLifeDecSpeed;
            }
            // This uses the oxygen level left by the previous frame, because the oxygen update
            // comes after it.
            if(O2Level <= 0f) {
                Health -= deltaTime*O2LifeDecSpeed;
            }
            // 100/25 is integer division equal to 4, so a full 100 oxygen lasts 25 s underwater;
            // on the surface it refills at 8 per second, 12.5 s from empty.
            if(IsUnderWater) {
                if(O2Level > 0f) {
                    O2Level -= deltaTime* (100/25);
                }else {
                    O2Level = 0f;
                }
            }
            else {
                if(O2Level < 100f) {
                    O2Level += deltaTime*8f;
                }else {
                    O2Level = 100f;
                }
            }
            // Death is checked before sleep. IsDead makes every later OnUpdate return at the top.
            // The HUD is destroyed rather than hidden, movement is locked, and the after-death
            // panel is loaded from Resources and initialised.
            if(Health <= 0f) {
                IsDead = true;
                Destroy(MainHud.gameObject);
                MoveController.Locked = true;
                var afterDeathView = Resources.Load<GameObject>("Prefabs/UI/AfterDeathPanel");
                var res = GameManager.DisplayManager.ShowView(afterDeathView);
                res.Init(GameManager);
                return;
            }
            // Sleep hides the HUD instead of destroying it, so the wake-up branch above can
            // reactivate it; the fell-asleep panel is loaded from Resources and shown.
            if(Energy <= 0f) {
                IsSleeping = true;
                MainHud.gameObject.SetActive(false);
                MoveController.Locked = true;
                var sleepView = Resources.Load<GameObject>("Prefabs/UI/FellAsleepPanel");
                var r = GameManager.DisplayManager.ShowView(sleepView);
                r.Init(GameManager);
                return;
            }
            #endregion
            #region Player action if any

            // The action is advanced with Time.deltaTime and dropped once IsDone, which lets
            // AttackButtonClicked start a new one.
            if(_currentPlayerAction != null) {
                _currentPlayerAction.OnUpdate(Time.deltaTime);
                if(_currentPlayerAction.IsDone) {
                    _currentPlayerAction = null;
                }
            }
            #endregion

            #region Post flags-chk modifiers

            #region Desktop inputs

            // The first Space press also switches to keyboard control and adds a
            // KeyboardInputController once; later presses reuse it.
            if(Input.GetKeyDown(KeyCode.Space)) {
                JumpButtonClicked(null);
                MoveController.KeyControls = true;

                #region Add keyboard control component
                if(_keyboardInputController == null) {
                    _keyboardInputController = gameObject.AddComponent<KeyboardInputController>();
                }
                #endregion
            }

            // After the first Space press, keyboard input is processed every frame while
            // KeyControls stays true.
            if(MoveController.KeyControls && _keyboardInputController != null) {
                _keyboardInputController.ProcessInput(this);
            }

            // Runs every frame so held-button time accumulates even when no press event arrives.
            CheckUseButton();
            #endregion

            #region Ray casting
            // Viewport (0.5, 0.5) is the screen centre and the ray reaches 5 units. The label is
            // cleared, then overwritten by each matching component in order (craft resource, world
            // item, inventory box), so the last match on the collider wins.
            if(_raycastTimer < 0f) {
                Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f,0.5f, 0f));
                RaycastHit hit;
                if(Physics.Raycast(ray, out hit,5f)) {
                    if(hit.collider != null) {
                        MainHud.InteractionLabel.text = string.Empty;
                        #region Check craft items
                        var craftResource = hit.collider.gameObject.GetComponent<CraftResourceSpawner>();
                        if(craftResource != null) {
                            MainHud.InteractionLabel.text = craftResource.ResourceType.ToString();
                        }
                        #endregion

                        #region Check world items
                        var worldItem = hit.collider.gameObject.GetComponent<WorldItem>();
                        if(worldItem != null) {
                            // Falls back to the raw ItemType when the item has no localization
                            // key.
                            MainHud.InteractionLabel.text = String.IsNullOrEmpty(worldItem.LocalizationName) ? worldItem.ItemType : Localization.Get(worldItem.LocalizationName);
                        }
                        #endregion

                        #region Check inventory item
                        var inventoryBox = hit.collider.gameObject.GetComponent<InventoryBox>();
                        if(inventoryBox != null) {
                            MainHud.InteractionLabel.text = inventoryBox.Name;
                        }
                        #endregion
                    }else {
                        MainHud.InteractionLabel.text = string.Empty;
                    }

                }else {
                    MainHud.InteractionLabel.text = string.Empty;
                }
                // Resetting only after a cast keeps the cost to about one physics raycast per
                // second.
                _raycastTimer = 1f;
            }else {
                _raycastTimer -= deltaTime;
            }
            #endregion

            #region Show construction preview

            // The preview moves only while the last selected item is a ConstructionItem. A terrain
            // hit snaps the template to the building grid, a matching placer copies its pose, and
            // anything else puts it at the drop point.
            if(ConstructionTemplate != null) {
                if(PrevSelectedItem is ConstructionItem) {
                    var constrItem = PrevSelectedItem as ConstructionItem;
                    //check if we can place foundation or wall
                    Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f,0.5f, 0f));
                    RaycastHit hit;
                    if(Physics.Raycast(ray, out hit, 5f)) {
                        var collider = hit.collider as BoxCollider;
                        // Terrain is tested first, because a TerrainCollider is never a
                        // BoxCollider. Example: after GetConstrItemPos a y of 3.7 floors to 3,
                        // then becomes 5, plus ConstructionHeightMod.
                        if(hit.collider is TerrainCollider) {//and not place object on ground if it has some wall, foundation etc
                            ConstructionTemplate.transform.position = hit.point;
                            var constrTemplatePos = ConstructionTemplate.transform.localPosition;
                            constrTemplatePos = ConstructionManager.GetConstrItemPos(PrevSelectedItem as ConstructionItem, constrTemplatePos);
                            constrTemplatePos.y = Mathf.FloorToInt(constrTemplatePos.y);
                            constrTemplatePos.y += 2f;
                            constrTemplatePos.y += ConstructionHeightMod;
                            ConstructionTemplate.transform.localPosition = constrTemplatePos;
                        }else if(collider != null) {//object to place on - wall placer
                            var placer = collider.GetComponent<ConstructionObjectPlaceController>();
                            if(placer != null) {
                                // On a type mismatch the template keeps its previous position and
                                // rotation instead of moving to the drop point.
                                if(constrItem.ConstructionType == placer.ConstrObjType) {
                                    ConstructionTemplate.transform.position = placer.transform.position;
                                    ConstructionTemplate.transform.localRotation = placer.transform.localRotation;
                                }
                            }else {
                                // Non-placer box colliders, other colliders and misses all park
                                // the preview at DropObjectSpawnPlace.
                                ConstructionTemplate.transform.position = DropObjectSpawnPlace.transform.position;
                            }
                        }else {
                            ConstructionTemplate.transform.position = DropObjectSpawnPlace.transform.position;
                        }
                    }else {
                        ConstructionTemplate.transform.position = DropObjectSpawnPlace.transform.position;
                    }
                }
            }
            #endregion

            #region Construction mode
            //Check construction mode
            if(ConstructionTemplate != null) {
                // Construction mode follows whether a template exists, and EnableConstructionMode
                // runs only on a change, not every frame.
                if(!IsConstructionMode) {
                    IsConstructionMode = true;
                    EnableConstructionMode(IsConstructionMode);
                }
            }else {
                if(IsConstructionMode) {
                    IsConstructionMode = false;
                    EnableConstructionMode(IsConstructionMode);
                }
            }
            #endregion

            #endregion
        }

        /// <summary>
        /// Grab players item
        /// </summary>
        private bool GrabItem() {
            // Works as a toggle: while carrying something it places it and returns false.
            // Otherwise it tries to grab the targeted IMoveable and returns true only when Grab
            // accepts this player.
            if(_currentMoveableObj != null) {
                _currentMoveableObj.Place();
                _currentMoveableObj = null;
                return false;
            }

            //no object - try
            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f,0.5f, 0f));
            RaycastHit hit;
            if(Physics.Raycast(ray, out hit,5f)) {
                if(hit.collider != null) {
                    MainHud.InteractionLabel.text = string.Empty;
                    // GetComponent with the interface type finds any component that implements
                    // IMoveable.
                    var moveItem = hit.collider.gameObject.GetComponent<Interactive.IMoveable>();
                    if(moveItem != null) {
                        if(moveItem.Grab(this)) {
                            _currentMoveableObj = moveItem;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Chk and increment use button press time if button pressed
        /// </summary>
        private void CheckUseButton() {
            // Tells a long press from a short click using a 1 s threshold: holding 0.5 s shows the
            // fill at 0.5, and passing 1 s calls GrabItem and clears the pressed flag.
            if(_useButtonPressed) {
                _useButtonPressTime += Time.deltaTime;
                MainHud.UseButton.FillSprite.fillAmount = _useButtonPressTime/_useButtonPressTreshold;

                if(_useButtonPressTime > _useButtonPressTreshold) {
                    GrabItem();
                    MainHud.UseButton.FillSprite.fillAmount = 0f;
                    // The press time is not reset here, so on the next frame the else branch sees
                    // a time above the threshold, skips the click and resets the time.
                    _useButtonPressed = false;
                }
            }else {
                // A release before the threshold counts as a click and calls UseButtonClicked
                // once, then the timer is reset.
                if(_useButtonPressTime > 0f) {
                    if(_useButtonPressTime < _useButtonPressTreshold) {
                        UseButtonClicked(null);
                    }
                    MainHud.UseButton.FillSprite.fillAmount = 0f;
                    _useButtonPressTime = 0f;
                }
            }
        }

        /// <summary>
        /// Use button on screen pressed
        /// </summary>
        public void UseButtonPressed(GameObject go, bool pressed) {
            // Only records the button state; CheckUseButton turns it into a click or a grab on the
            // next frames.
            _useButtonPressed = pressed;
        }

        /// <summary>
        /// Use button on screen clicked
        /// </summary>
        public void UseButtonClicked(GameObject go) {
            //If we have object - place it
            if(_currentMoveableObj != null) {
                // Priority is fixed: a carried object is placed first, then the stored usable
                // object is used again, then an open box panel is closed, and only then does a
                // raycast pick a new target.
                _currentMoveableObj.Place();
                _currentMoveableObj = null;
                return;
            }
            //Or use current if any
            if(_currentUsableObj != null) {
                _currentUsableObj.Use();
                _currentUsableObj = null;
                return;
            }

            // An open box panel is closed by any use click, whatever the player is looking at.
            if(InventoryBoxPanel.IsShowing) {
                InventoryBoxPanel.Hide();
                return;
            }

            Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f,0.5f, 0f));
            RaycastHit hit;
            if(Physics.Raycast(ray, out hit, 5f)) {
                if(hit.collider != null) {
                    // An IBaseInteractive target ends the method whether or not Use succeeds.
                    // Otherwise the box and world-item checks both run, so one collider can open a
                    // box and be picked up in the same click.
                    var worldItem = hit.collider.gameObject.GetComponent<Interactive.IBaseInteractive>();
                    if(worldItem != null) {
                        if(!worldItem.Use()) {
                            MainHud.InfoLog.ShowText(Localization.Get("ui-dont_have_skills_to_use"));
                        }else {
                            _currentUsableObj = worldItem;
                        }
                        return;
                    }else {
                        //check if we can show inventory box
                        var inventoryBox = hit.collider.gameObject.GetComponent<InventoryBox>();
                        if(inventoryBox != null) {
                            // The inventory is assigned before Show and Refresh, so the panel
                            // draws the targeted box's contents.
                            InventoryBoxPanel.SetInventory(inventoryBox.GetInventory());
                            InventoryBoxPanel.Show();
                            InventoryBoxPanel.Refresh();
                        }

                        var item = hit.collider.gameObject.GetComponent<WorldItem>();
                        if(item != null) {
                            var holder = item.Get(GameManager);
                            // The world object is destroyed only when Inventory.Add accepts the
                            // holder; if the inventory refuses it, the item stays in the world.
                            if(Inventory.Add(holder)) {
                                MainHud.InfoLog.ShowText(holder.Item.Name + " "+ holder.Amount + " added");
                                item.DestroyItem();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Run when inventory button clicked
        /// </summary>
        public void InventoryButtonClicked(GameObject go) {
            // Both panels follow InventoryPanel's state. If the equipment panel was opened alone,
            // this click shows the inventory and leaves equipment shown.
            if(InventoryPanel.IsShowing) {
                InventoryPanel.Hide();
                EquipmentPanel.Hide();
            }else {
                InventoryPanel.Show();
                InventoryPanel.Refresh();
                EquipmentPanel.Show();
            }
        }

        /// <summary>
        /// Run when equipment button clicked
        /// </summary>
        public void EquipmentButtonClicked(GameObject go) {
            if(EquipmentPanel.IsShowing) {
                EquipmentPanel.Hide();
            }else {
                EquipmentPanel.Show();
            }
        }

        /// <summary>
        /// Run when jump button clicked
        /// </summary>
        public void JumpButtonClicked(GameObject go) {
            MoveController.Jump = true;
        }

        /// <summary>
        /// Run when sprint button has been pressed
        /// </summary>
        /// <param name="go"></param>
        /// <param name="pressed"></param>
        public void SprintButtonPressed(GameObject go, bool pressed) {
            // Holding sprint doubles speed from 4 to 8 and sets RunMode; releasing it restores
            // both.
            MoveController.Speed = pressed ? 8f : 4f;
            MoveController.RunMode = pressed;
        }

        /// <summary>
        /// Run when stats button clicked
        /// </summary>
        public void StatsButtonClicked(GameObject go) {
            // HUD stat display toggling is left to PlayerMainHUD.
            MainHud.ToggleView();
        }

        #region Attack mechanics
        /// <summary>
        /// Attack button clicked - do nothing while action in processing
        /// </summary>
        public void AttackButtonClicked(GameObject go) {
            // Clicks are ignored while the previous action is unfinished, because OnUpdate clears
            // it only when IsDone.
            if(_currentPlayerAction != null) {
                return;
            }

            // An empty active slot cancels any construction preview and starts a right punch using
            // HandAttack.
            if(QuickslotsPanel.ActiveSlot == null || QuickslotsPanel.ActiveSlot.Item == null) {
                #region Cancel construction

                if(ConstructionTemplate != null) {
                    Destroy(ConstructionTemplate.gameObject);
                    MainHud.EnableConstructionHelpButtons(false);
                    ConstructionTemplate = null;
                }

                #endregion

                SetHandsAnimation("Punch_Right");

                _currentPlayerAction = new HandAttack();
                _currentPlayerAction.Init();

                return;
            }
            // The bow is recognised by its item name and skips the melee action and everything
            // below.
            if(QuickslotsPanel.ActiveSlot.Item.Item.Name == "Bow") {
                BowAttack();
                return;
            }

            // Every other item starts a swing with OnMeleeAttack subscribed to the attack moment.
            // The construction and ground-placement code below runs in the same click, so placing
            // an item also plays a swing.
            SetHandsAnimation("Swing_1");

            _currentPlayerAction = new MeleeAttack();
            _currentPlayerAction.Init();
            (_currentPlayerAction as MeleeAttack).OnAttackTime += OnMeleeAttack;
            var constrItem = QuickslotsPanel.ActiveSlot.Item.Item as ConstructionItem;

            // The ray checks whether the player aims at a door or window placer that accepts this
            // construction type.
            if(constrItem != null) {
                //check door or window
                Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f,0.5f, 0f));
                RaycastHit hit;
                if(Physics.Raycast(ray, out hit, 5f)) {
                    var constrController = hit.collider.GetComponent<ConstructionObjectPlaceController>();
                    if(constrController != null) {
                        if(constrItem.ConstructionType == constrController.ConstrObjType) {
                            // The stage controller sits on the placer's parent object and decides
                            // whether the slot is free.
                            var stageOwner = constrController.gameObject.transform.parent.gameObject.GetComponent<ConstructionStageController>();
                            if(stageOwner.CanPlace(hit.collider as BoxCollider)) {
                                var prefab = Resources.Load<GameObject>(constrItem.ConstructionPrefab);
                                var newConstruction = Instantiate(prefab, hit.point, Quaternion.identity) as GameObject;
                                var constrPartMark = newConstruction.GetComponent<ConstructionPartMarker>();
                                // Adds the optional door or window prefab to the new part before
                                // it is registered and snapped.
                                AddAdditionalConstrItem(constrPartMark, constrItem.AdditionalItemPrefab);
                                stageOwner.SetConstructionPart(newConstruction, hit.collider as BoxCollider);
                                // The new part is moved to the placer collider's exact pose, not
                                // to the ray hit point.
                                newConstruction.transform.position = hit.collider.transform.position;
                                newConstruction.transform.localRotation = hit.collider.transform.localRotation;
                                // One item is used up; both panels refresh so the counts match.
                                QuickslotsPanel.ActiveSlot.Item.ChangeAmount(-1);
                                InventoryPanel.Refresh();
                                QuickslotsPanel.Refresh();
                                //destroy construction preview if items are over
                                if(QuickslotsPanel.ActiveSlot == null || QuickslotsPanel.ActiveSlot.Item == null) {
                                    Destroy(ConstructionTemplate);
                                    MainHud.EnableConstructionHelpButtons(false);
                                }

                                return;
                            }
                        }
                    }
                    //chk if we construct foundation
                    if(constrItem.ConstructionType == Globals.ConstructionType.Foundation && !GameManager.ConstructionManager.IsPlaceBusy(ConstructionTemplate.transform.localPosition)) {
                        var constrItemMarker = QuickslotsPanel.ActiveSlot.Item.Item as ConstructionItem;
                        var constrPrefab = Resources.Load<GameObject>(constrItem.ConstructionPrefab);
                        var construction = Instantiate(constrPrefab, hit.point, Quaternion.identity) as GameObject;
                        construction.transform.position = hit.point;
                        var newPos = construction.transform.localPosition;
                        newPos = ConstructionManager.GetConstrItemPos(constrItem, newPos);
                        newPos.y = Mathf.FloorToInt(newPos.y);
                        newPos.y += 2f;
                        newPos.y += ConstructionHeightMod;
                        construction.transform.localPosition = newPos;
                        // The square returned by PlaceFoundation becomes the key that links the
                        // grid cell to its controller.
                        var newConstrSq = GameManager.ConstructionManager.PlaceFoundation(newPos);
                        var constrContr = construction.GetComponent<ConstructionFoundationController>();
                        constrContr.Init(newConstrSq, GameManager, constrItemMarker);
                        // Registering the controller lets EnableConstructionMode reach it later.
                        GameManager.ConstructionManager.SqToContrLink[newConstrSq] = constrContr;
                        QuickslotsPanel.ActiveSlot.Item.ChangeAmount(-1);
                        InventoryPanel.Refresh();
                        QuickslotsPanel.Refresh();
                        //destroy construction preview if items are over
                        if(QuickslotsPanel.ActiveSlot == null || QuickslotsPanel.ActiveSlot.Item == null) {
                            Destroy(ConstructionTemplate);
                            MainHud.EnableConstructionHelpButtons(false);
                        }
                        return;
                    }
                }
            }

            // Ground placement needs both a template prefab on the item and a live placement
            // object from UseItem; the real prefab is spawned at the template's pose and reported
            // to GroundPlacedItemsController.
            var itemBase = QuickslotsPanel.ActiveSlot.Item.Item;
            if(!string.IsNullOrEmpty(itemBase.GroundPlacementTemplatePrefab)) {
                if(CurrentGroundPlacementObject != null) {
                    var prefab = Resources.Load<GameObject>(itemBase.GroundPlacementPrefab);
                    var item = Instantiate(prefab);
                    item.transform.position = CurrentGroundPlacementObject.transform.position;
                    item.transform.rotation = CurrentGroundPlacementObject.transform.rotation;
                    GameManager.GroundPlacedItemsController.ItemPlaced(itemBase, item);
                    QuickslotsPanel.ActiveSlot.Item.ChangeAmount(-1);
                    //no more items - remove object
                    if(QuickslotsPanel.ActiveSlot.Item.Amount == 0) {
                        Destroy(CurrentGroundPlacementObject);
                    }
                    QuickslotsPanel.ActiveSlot.UpdateView();
                }
            }
        }

        /// <summary>
        /// Make bow attack
        /// </summary>
        private void BowAttack() {
            // AttackPlayed blocks new shots while it is true, and this class only ever sets it,
            // never clears it.
            if(!AttackPlayed) {
				// At least one Arrow must be in the inventory; with none, no sound or animation
				// plays.
				if(Inventory.GetAmountResource(typeof(Arrow))==0)
					return;
                GameManager.SoundManager.PlaySound("bowstring");
                AttackPlayed = true;
                // CurrentHandWeapon is the bow instance UseItem parented to BowPlacer; its
                // BowController performs the shot.
                var bowController = CurrentHandWeapon.GetComponent<BowController>();
                bowController.Attack();
                BowPlacerAnimation.Play();
            }
        }

        /// <summary>
        /// Add an additional construction item
        /// </summary>
        /// <param name="constrPartMark"></param>
        private void AddAdditionalConstrItem(ConstructionPartMarker constrPartMark, string prefabName) {
            // Nothing is added without a marker or a prefab name. A door placer takes precedence
            // over a window placer.
            if(constrPartMark == null || string.IsNullOrEmpty(prefabName)) {
                return;
            }
            if(constrPartMark.DoorPlacer != null && !string.IsNullOrEmpty(prefabName)) {
                var doorPrfab = Resources.Load<GameObject>(prefabName);
                // The extra object is parented to the placer and zeroed locally, so it follows the
                // placer's pose exactly.
                var newDoor = Instantiate(doorPrfab,Vector3.zero, Quaternion.identity) as GameObject;
                newDoor.transform.parent = constrPartMark.DoorPlacer.transform;
                newDoor.transform.localPosition = Vector3.zero;
                newDoor.transform.localRotation = Quaternion.identity;
            }else if(constrPartMark.WindowPlacer != null && !string.IsNullOrEmpty(prefabName)) {
                var windowPrfab = Resources.Load<GameObject>(prefabName);
                var newWd = Instantiate(windowPrfab, Vector3.zero, Quaternion.identity) as GameObject;
                newWd.transform.parent = constrPartMark.WindowPlacer.transform;
                newWd.transform.localPosition = Vector3.zero;
                newWd.transform.localRotation = Quaternion.identity;
            }

        }

        /// <summary>
        /// Respawn player to spawn point;
        /// </summary>
        public void Respawn() {
            // Respawn has a 120 s cooldown measured with DateTime.Now. _lastRespawnTime starts at
            // DateTime.MinValue, so the first call always succeeds.
            var delta =  DateTime.Now.Subtract( _lastRespawnTime);
            if(delta.TotalSeconds > 120) {
                _lastRespawnTime = DateTime.Now;
                // The player is moved to a fixed local position; no other state is reset here.
                transform.localPosition = new Vector3(940, 16, 860);
            }else {
                // Example: 50 s after the last respawn the message shows 70 seconds remaining;
                // TotalSeconds is a double, so fractions are printed.
                MainHud.InfoLog.ShowText("Next respawn less in " + (120 - delta.TotalSeconds) + " seconds");
            }


        }

        public void EnableConstructionMode(bool enableConstruction) {
            // Null values are skipped because the map can hold entries whose controllers were
            // destroyed.
            foreach(var contrController in GameManager.ConstructionManager.SqToContrLink.Values) {
                if(contrController != null) {
                    contrController.EnableConstructionMode(enableConstruction);
                }
            }
        }

        /// <summary>
        /// Run when melee attack event occurs
        /// </summary>
        private void OnMeleeAttack() {
            // Runs at the swing's attack moment through MeleeAttack.OnAttackTime. Only items with
            // DamagePoints above zero do anything, and the target must be under the crosshair and
            // overlap the hand contact collider's bounds.
            if(QuickslotsPanel.ActiveSlot != null && QuickslotsPanel.ActiveSlot.Item != null) {
                if(QuickslotsPanel.ActiveSlot.Item.Item.DamagePoints > 0f) {
                    Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f,0.5f, 0f));
                    RaycastHit hit;
                    if(Physics.Raycast(ray, out hit, 5f)) {
                        if(hit.collider != null) {
                            if(hit.collider.bounds.Intersects(HandWeaponContactPoint.bounds)) {
                                IDestructibleThing destructThing = null;
                                // DestructibleObjReference redirects a hit on a child collider to
                                // the object that owns the hit points.
                                var destrControl = hit.collider.gameObject.GetComponent<DestructibleObjReference>();
                                if(destrControl != null) {
                                    destructThing = destrControl.DestructibleObj.GetComponent<IDestructibleThing>();
                                }else {
                                    destructThing = hit.collider.gameObject.GetComponent<IDestructibleThing>();
                                }
                                if(destructThing != null) {
                                    destructThing.Hit(QuickslotsPanel.ActiveSlot.Item);
                                    var hp = destructThing.GetHp();
                                    // The damage message is shown only while hit points remain
                                    // above zero; the sound and sawdust play in both cases.
                                    if(hp > 0f) {
                                        MainHud.InfoLog.ShowText(Localization.Get("Damaged (" + destructThing.GetHp().ToString("0") + "/" + destructThing.GetMaxHp().ToString("0") + ")"));
                                    }
                                    GameManager.SoundManager.PlaySound("bullet_hit_body");
                                    WeaponInteractionPoint.Emit("sawdust");
                                    return;
                                }else if(hit.collider.transform.parent != null) {
                                    var animal = hit.collider.gameObject.GetComponent<AnimalColliderLink>();
                                    if(animal != null) {
                                        animal.Animal.Hit(QuickslotsPanel.ActiveSlot.Item.Item);
                                        MainHud.InfoLog.ShowText(animal.Animal.name + " hit");
                                        WeaponInteractionPoint.Emit("blood");
                                        GameManager.SoundManager.PlaySound("bullet_hit_body");
                                        return;
                                    }
                                }
                            }
                        }
                    }

                    // With no target hit, the first nearby spawner whose BoxCollider overlaps the
                    // hand is mined. A non-mining item only shows a message, but the sound and
                    // sawdust still play.
                    foreach(var resource in NearResourceSpawners) {
                        if(resource.GetComponent<BoxCollider>().bounds.Intersects(HandWeaponContactPoint.bounds)) {
                            if(QuickslotsPanel.ActiveSlot.Item.Item.MiningItem) {
                                var hold = resource.MineResource(GameManager);
                                if(hold != null) {
                                    MainHud.InfoLog.ShowText(hold.Item.Name+" "+hold.Amount+" added");
                                    Inventory.Add(hold);
                                    InventoryPanel.Refresh();
                                    // Wood and stones gathered also add their amount to the
                                    // matching achievement counters.
                                    if(hold.Item.Name == "wood") {
                                        GameManager.GooglePlayServicesController.Achievements.IncrementLumberjack(hold.Amount);
                                    }else if(hold.Item.Name == "stones") {
                                        GameManager.GooglePlayServicesController.Achievements.IncrementMiner(hold.Amount);
                                    }
                                }else {
                                    MainHud.InfoLog.ShowText("There's no " + resource.GetResourceName() + " left...");
                                }
                            }else {
                                MainHud.InfoLog.ShowText("You can't mine resources by using it");
                            }
                            GameManager.SoundManager.PlaySound(resource.GetMiningSound());
                            WeaponInteractionPoint.Emit("sawdust");
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lock moving of player camera
        /// </summary>
        /// <param name="enableLock"></param>
        public void LockRotation(bool enableLock) {
            // FpsControls is fetched when still missing, so this can be called before Init.
            if(MoveController==null) {
                MoveController = GetComponent<FpsControls>();
            }
            MoveController.Locked = enableLock;
        }

        /// <summary>
        /// Lock movement of player hero
        /// </summary>
        /// <param name="enableLock"></param>
        public void LockMovement(bool enableLock) {
            // This sets the same Locked flag as LockRotation, so either call locks or unlocks both
            // looking and moving.
            if(MoveController == null) {
                MoveController = GetComponent<FpsControls>();
            }
            MoveController.Locked = enableLock;
        }
        #endregion

        /// <summary>
        /// All six hand triggers are reset first, so a queued trigger cannot fire after the new
        /// one; animTrigger is expected to be one of them.
        /// </summary>
        public void SetHandsAnimation(string animTrigger) {
            HandsAnimator.ResetTrigger("IdleWeapon");
            HandsAnimator.ResetTrigger("Idle");
            HandsAnimator.ResetTrigger("Punch_Left");
            HandsAnimator.ResetTrigger("Punch_Right");
            HandsAnimator.ResetTrigger("Swing_1");
            HandsAnimator.ResetTrigger("Swing_2");
            HandsAnimator.SetTrigger(animTrigger);
        }

        /// <summary>
        /// Use item from inventory
        /// </summary>
        /// <param name="itemHolder"></param>
        public override void UseItem(ItemHolder itemHolder) {
            #region Consumable
            // Order decides the result: consumables return first, equipment items are ignored
            // here, recipes are learned, and only then is the item shown in hand.
            if(UseConsumableItem(itemHolder)) {
                return;
            }
            #endregion

            #region Check equipment mechanics
            if(itemHolder.Item is EquipmentItem) {
                return;
            }
            #endregion

            #region Recipes
            //check recipe item
            if(UseRecipe(itemHolder)) {
                return;
            }
            #endregion

            #region We should show animation for item we pressed
            // Hands are reactivated on every selection because selecting the bow hides them.
            HandsAnimator.gameObject.SetActive(true);
            if(itemHolder == null||itemHolder.Item == null) {
                //clear hand form items
                if(CurrentHandWeapon != null) {
                    Destroy(CurrentHandWeapon);
                    SetHandsAnimation("Idle");
                }
                return;
            }
            // Any previous hand weapon, placement template or construction preview is destroyed
            // before a new one is spawned.
            ClearHandObjPlacers();
            var constrItem = itemHolder.Item as ConstructionItem;
            if(!string.IsNullOrEmpty(itemHolder.Item.InHandPrefab)) {
                // An in-hand prefab takes priority over ground placement and construction
                // templates.
                CurrentHandWeapon = Instantiate(Resources.Load<GameObject>(itemHolder.Item.InHandPrefab)) as GameObject;
                // The prefab's local scale is saved before reparenting and restored afterwards, so
                // it keeps its authored scale relative to the placer.
                var oldScaleVar = CurrentHandWeapon.transform.localScale;
                if(itemHolder.Item.Name == "Bow") {
                    CurrentHandWeapon.transform.parent = BowPlacer.transform;
                    CurrentHandWeapon.transform.localPosition = Vector3.zero;
                    // The bow gets its item reference; the hands animator is disabled while the
                    // bow is held.
                    CurrentHandWeapon.GetComponent<BowController>().Item = itemHolder.Item;
                    HandsAnimator.gameObject.SetActive(false);
                }else {
                    CurrentHandWeapon.transform.parent = WeaponPlacer.transform;
                }
                CurrentHandWeapon.transform.localPosition = Vector3.zero;
                CurrentHandWeapon.transform.localRotation = Quaternion.identity;
                CurrentHandWeapon.transform.localScale = oldScaleVar;
                SetHandsAnimation("IdleWeapon");

            } else if(!string.IsNullOrEmpty(itemHolder.Item.GroundPlacementTemplatePrefab)) {
                CurrentGroundPlacementObject = Instantiate(Resources.Load<GameObject>(itemHolder.Item.GroundPlacementTemplatePrefab)) as GameObject;
                var oldScaleVar = CurrentGroundPlacementObject.transform.localScale;
                // Parenting to the drop point makes the placement template move with the player
                // until AttackButtonClicked places it.
                CurrentGroundPlacementObject.transform.parent = DropObjectSpawnPlace.transform;
                CurrentGroundPlacementObject.transform.localPosition = Vector3.zero;
                CurrentGroundPlacementObject.transform.localRotation = Quaternion.identity;
                CurrentGroundPlacementObject.transform.localScale = oldScaleVar;
                CurrentGroundPlacementObject.GetComponent<GroundPlacementItemController>().Init(this);
            } else if(constrItem != null) {
                // OnUpdate then moves this preview each frame and switches construction mode on
                // because a template now exists.
                ConstructionTemplate = Instantiate(Resources.Load<GameObject>(constrItem.ConstructionPrefabTemplate));
                MainHud.EnableConstructionHelpButtons(true);
            }else {
                SetHandsAnimation("Idle");
            }
            #endregion
        }

        /// <summary>
        /// Use recipe item
        /// </summary>
        /// <param name="itemHolder"></param>
        private bool UseRecipe(ItemHolder itemHolder) {
            // Any Recipe returns true so UseItem stops, but one copy is used up only when the
            // craft panel accepts the recipe's item.
            if(itemHolder.Item is Recipe) {
                var recipe = itemHolder.Item as Recipe;
                if(MainHud.CraftPanel.AddItem(recipe.RecipeItem)) {
                    itemHolder.ChangeAmount(-1);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clear ref to active hand object
        /// </summary>
        private void ClearHandObjPlacers() {
            // Unity's overloaded null check treats already destroyed objects as null, so repeated
            // clears are harmless.
            if(CurrentHandWeapon != null) {
                Destroy(CurrentHandWeapon);
            }
            if(CurrentGroundPlacementObject != null) {
                Destroy(CurrentGroundPlacementObject);
            }
            if(ConstructionTemplate != null) {
                Destroy(ConstructionTemplate);
                MainHud.EnableConstructionHelpButtons(false);
            }
        }

        /// <summary>
        /// The HUD and panels live under the UI root rather than the player, so they are destroyed
        /// here with it; the null checks cover an Init that never ran and a HUD already destroyed
        /// on death.
        /// </summary>
        void OnDestroy() {
            if(InventoryPanel != null) {
                Destroy(InventoryPanel.gameObject);
            }
            if(InventoryBoxPanel != null) {
                Destroy(InventoryBoxPanel.gameObject);
            }
            if(QuickslotsPanel != null) {
                Destroy(QuickslotsPanel.gameObject);
            }
            if(MainHud != null) {
                Destroy(MainHud.gameObject);
            }
            if(EquipmentPanel != null) {
                Destroy(EquipmentPanel.gameObject);
            }
        }
        #endregion
    }
}
