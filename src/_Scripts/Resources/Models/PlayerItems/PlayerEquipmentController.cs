/*
 * Picks which item controller handles the player's current item and forwards player input and
 * frame updates to it. Initialize resolves the player and builds one controller component per item
 * kind under a child object, each bound to the hand set it drives; it must run before any other
 * member is used. Every selection path (quick slot, vehicle, grab, empty hands) goes through
 * SetCurrentItemController, which disables the outgoing controller and records it and its selected
 * item so BackToPreviousItem can restore them. The action methods, Update and ManualAimChanged
 * then act on whichever controller is current, and auto-aim follows the weapon kind held.
 */
using System;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.World.Base;
using Models.Items;
using Models.PlayerItems.ItemControllers;
using UI.GameUi.GameDialogs;
using UI.GameUi.GameInventory;
using UnityEngine;


namespace Models.PlayerItems {
    public class PlayerEquipmentController : MonoBehaviour {
        /// <summary>
        /// Hand sets are scene-assigned references; each is initialized once in
        /// InitializeItemControllers and shared by every controller built with it, e.g. RifleHands
        /// serves the rifle, sniper, shotgun and grenade launcher controllers.
        /// </summary>
        public BaseHandsController NoHands;
        public BaseHandsController BazookaHands;
        public BaseHandsController EmptyHands;
        public BaseHandsController MeleeHands;
        public BaseHandsController PistolHands;
        public BaseHandsController RifleHands;
        public BaseHandsController BowHands;
        public BaseHandsController RodHands;
        /// <summary>
        /// Set true by Initialize; while false, UseItem refuses construction-detail items.
        /// </summary>
        public bool CanBuild { get; set; }

        public Action<ItemBase, int, int, ItemBase> OnAmmoChange;

        private GameObject _itemControllersCarrier;
        private bool _autoAimEnabled;

        private BaseItemController _emptyItemController;
        private BaseItemController _meleeItemController;
        private BaseItemController _pistolItemController;
        private BaseItemController _rifleItemController;
        private BaseItemController _shotgunRifleItemController;
        private BaseItemController _sniperRifleItemController;
        private BaseItemController _bowItemController;
        private BaseItemController _rocketLauncherItemController;
        private BaseItemController _grenadeLauncherItemController;
        private BaseItemController _rodItemController;
        private BaseItemController _groundplacedItemController;
        private BaseItemController _farmingItemController;
        private BaseItemController _constructionItemController;
        private BaseItemController _constructionCustomItemController;
        private BaseItemController _constructionPlanItemController;
        private BaseItemController _carItemController;
        private BaseItemController _boatItemController;
        private BaseItemController _grabItemController;
        private BaseItemController _grabWorldItemController;

        /// <summary>
        /// Null until the first SetCurrentItemController call, so UseItem's equipable branch and
        /// the forwarding methods need a controller set first, e.g. by SetEmptyHands.
        /// </summary>
        private BaseItemController _currentItemController;
        /// <summary>
        /// Both fields are written by SetCurrentItemController just before each switch and read
        /// back by BackToPreviousItem.
        /// </summary>
        private BaseItemController _previousItemController;
        private ItemHolder _prevSelectedItem;

        private GameManager _gameManager;
        private PlayerViewController _player;

        /// <summary>
        /// Turning auto-aim on only takes effect while a melee, pistol, rifle, shotgun, sniper or
        /// bow controller is current; with any other controller, including the rocket and grenade
        /// launchers, or when turned off, auto-aim is disabled and its button hidden. The flag
        /// itself is stored either way.
        /// </summary>
        public bool AutoAimEnabled {
            get { return _autoAimEnabled; }
            set {
                _autoAimEnabled = value;
                if (_autoAimEnabled) {
                    if (_currentItemController == _meleeItemController || _currentItemController == _pistolItemController ||
                        _currentItemController == _rifleItemController || _currentItemController == _shotgunRifleItemController ||
                        _currentItemController == _sniperRifleItemController || _currentItemController == _bowItemController) {
                        EnableAutoAim(true);
                        EnableAutoAimButton(true);
                    } else {
                        EnableAutoAim(false);
                        EnableAutoAimButton(false);
                    }
                } else {
                    EnableAutoAim(false);
                    EnableAutoAimButton(false);
                }
            }
        }

        /// <summary>
        /// Must run before the first Update, since Update and every selection method read _player
        /// and the controllers built here.
        /// </summary>
        public void Initialize() {
            _gameManager = GameManager.Instance;
            _player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;

            InitializeItemControllers();
            CanBuild = true;
        }

        /// <summary>
        /// Builds all controllers as components on one child object placed at the owner's origin
        /// with unit scale. All eight hand sets are initialized before any controller receives one
        /// in its own Initialize call.
        /// </summary>
        private void InitializeItemControllers() {
            _itemControllersCarrier = new GameObject("ItemControllers");
            _itemControllersCarrier.transform.parent = transform;
            _itemControllersCarrier.transform.localPosition = Vector3.zero;
            _itemControllersCarrier.transform.localScale = Vector3.one;

            NoHands.Initialize();
            BazookaHands.Initialize();
            EmptyHands.Initialize();
            MeleeHands.Initialize();
            PistolHands.Initialize();
            RifleHands.Initialize();
            BowHands.Initialize();
            RodHands.Initialize();

            _emptyItemController = _itemControllersCarrier.AddComponent<EmptyItemController>();
            _emptyItemController.Initialize(_gameManager, EmptyHands);

            _meleeItemController = _itemControllersCarrier.AddComponent<MeleeItemController>();
            _meleeItemController.Initialize(_gameManager, MeleeHands);

            _pistolItemController = _itemControllersCarrier.AddComponent<PistolItemController>();
            _pistolItemController.Initialize(_gameManager, PistolHands);

            _rifleItemController = _itemControllersCarrier.AddComponent<RifleItemController>();
            _rifleItemController.Initialize(_gameManager, RifleHands);

            _sniperRifleItemController = _itemControllersCarrier.AddComponent<SniperRifleController>();
            _sniperRifleItemController.Initialize(_gameManager, RifleHands);

            _shotgunRifleItemController = _itemControllersCarrier.AddComponent<ShotgunRifleController>();
            _shotgunRifleItemController.Initialize(_gameManager, RifleHands);

            _groundplacedItemController = _itemControllersCarrier.AddComponent<GroundplacedItemController>();
            _groundplacedItemController.Initialize(_gameManager, EmptyHands);

            _farmingItemController = _itemControllersCarrier.AddComponent<FarmingItemController>();
            _farmingItemController.Initialize(_gameManager, EmptyHands);

            _constructionItemController = _itemControllersCarrier.AddComponent<ConstructionItemController>();
            _constructionItemController.Initialize(_gameManager, EmptyHands);

            _constructionCustomItemController = _itemControllersCarrier.AddComponent<ConstructionCustomItemController>();
            _constructionCustomItemController.Initialize(_gameManager, EmptyHands);

            _constructionPlanItemController = _itemControllersCarrier.AddComponent<ConstructionPlanItemController>();
            _constructionPlanItemController.Initialize(_gameManager, EmptyHands);

            _carItemController = _itemControllersCarrier.AddComponent<CarItemController>();
            _carItemController.Initialize(_gameManager, NoHands);

            _boatItemController = _itemControllersCarrier.AddComponent<BoatItemController>();
            _boatItemController.Initialize(_gameManager, NoHands);

            _bowItemController = _itemControllersCarrier.AddComponent<BowItemController>();
            _bowItemController.Initialize(_gameManager, BowHands);

            _rocketLauncherItemController = _itemControllersCarrier.AddComponent<RocketLauncherItemController>();
            _rocketLauncherItemController.Initialize(_gameManager, BazookaHands);

            _grenadeLauncherItemController = _itemControllersCarrier.AddComponent<GrenadeLauncherItemController>();
            _grenadeLauncherItemController.Initialize(_gameManager, RifleHands);

            _rodItemController = _itemControllersCarrier.AddComponent<RodItemController>();
            _rodItemController.Initialize(_gameManager, RodHands);

            _grabItemController = _itemControllersCarrier.AddComponent<GrabItemController>();
            _grabItemController.Initialize(_gameManager, EmptyHands);

            _grabWorldItemController = _itemControllersCarrier.AddComponent<GrabWorldItemController>();
            _grabWorldItemController.Initialize(_gameManager, EmptyHands);
        }

        /// <summary>
        /// Refuses breakable items worn down to a condition of 0.05 or less, e.g. a breakable item
        /// at 0.04 returns false whatever the water state. Underwater, only items flagged
        /// IsUsedUnderwater pass; out of water every remaining item passes.
        /// </summary>
        private bool CanSelectItem(ItemHolder itemHolder) {
            if (itemHolder.Item.ConditionProperties.IsBreakable &&
                itemHolder.Condition <= 0.05) {
                return false;
            }
            if (_player.PlayerMovementController.UnderWaterMode) {
                if (itemHolder.Item.BaseProperties.IsUsedUnderwater) {
                    return true;
                } else {
                    return false;
                }
            } else {
                return true;
            }
        }

        /// <summary>
        /// ItemHolderNull marks an empty slot and switches to empty hands; an item that fails
        /// CanSelectItem leaves the current controller untouched. The result of UseItem is ignored
        /// here.
        /// </summary>
        public void OnQuickSlotClicked(ItemHolder itemHolder) {
            if (itemHolder != ItemHolder.ItemHolderNull) {
                if (CanSelectItem(itemHolder)) {
                    UseItem(itemHolder);
                }
            } else {
                SetEmptyHands();
            }
        }

        //true - item consumed
        public bool UseConsumableItem(ItemHolder itemHolder) {
            // Returns false with no side effects when the item isn't consumable or none is left.
            // Otherwise it reports the use to live stats, takes one from the stack (Amount 3
            // becomes 2) and passes each LeaveAfterUse item and count to
            // AddItemPackOrDropToTheGround.
            if (itemHolder.Item.ConsumableProperties.Initialized && itemHolder.Amount > 0) {
                ItemBase usedItem = itemHolder.Item;
                _player.GlobalPlayer.PlayerStatsController.LiveStats.ItemUsed(itemHolder.Item);
                itemHolder.Amount--;
                foreach (var pair in usedItem.ConsumableProperties.LeaveAfterUse) {
                    _player.GlobalPlayer.InventoryController.PlayerInventory.AddItemPackOrDropToTheGround(pair.Key, pair.Value, true);
                }
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Dispatches on ItemCategory. Usable items are consumed, treated as blueprints or shown as
        /// a note dialog, and every usable path returns false; equipable items pick a controller by
        /// bow, fishing rod, firearm category or melee tool and also return false. Construction
        /// items return true except a construction detail while CanBuild is false; ground-placed
        /// items return true; any other category returns false.
        /// </summary>
        private bool UseItem(ItemHolder itemHolder) {
            if (itemHolder.Item.BaseProperties.ItemCategory == ItemCategory.Usable) {
                if (itemHolder.Item.ConsumableProperties.Initialized) {
                    if (UseConsumableItem(itemHolder)) {
                        return false;
                    }
                } else if (itemHolder.Item.BlueprintProperties.Initialized) {
                    if (UseBlueprint(itemHolder)) {
                        return false;
                    }
                } else if (itemHolder.Item.NoteItemProperties.Initialized) {
                    // The dialog is fetched by view name and cast; title and subtitle are
                    // localization keys taken from the item's note properties.
                    UiNoteDialogView dialog = _gameManager.DisplayManager.ShowDialogView("NoteDialogView", null) as UiNoteDialogView;
                    dialog.SetText(Localization.Get(itemHolder.Item.NoteItemProperties.Title), Localization.Get(itemHolder.Item.NoteItemProperties.Subtitle));
                    return false;
                }
            } else if (itemHolder.Item.BaseProperties.ItemCategory == ItemCategory.Equipable) {
                // Reselecting the holder the current controller already has does nothing.
                if (itemHolder != _currentItemController.SelectedItem) {
                    if (itemHolder.Item.ItemType.SpecialItem == SpecialItemType.Bow) {
                        SetCurrentItemController(_bowItemController);
                        _currentItemController.ItemWasSelected(itemHolder);
                    } else if (itemHolder.Item.ItemType.SpecialItem == SpecialItemType.FishingRod) {
                        SetCurrentItemController(_rodItemController);
                        _currentItemController.ItemWasSelected(itemHolder);
                    } else if (itemHolder.Item.Weapon.FireWeaponsProperties.Initialized) {
                        var item = itemHolder.Item.Weapon.FireWeaponsProperties;
                        switch (item.Category) {
                            case WeaponCategory.Pistol:
                                SetCurrentItemController(_pistolItemController);
                                _currentItemController.ItemWasSelected(itemHolder);
                                break;
                            case WeaponCategory.Rifle:
                                SetCurrentItemController(_rifleItemController);
                                _currentItemController.ItemWasSelected(itemHolder);
                                break;
                            case WeaponCategory.RocketLauncher:
                                SetCurrentItemController(_rocketLauncherItemController);
                                _rocketLauncherItemController.ItemWasSelected(itemHolder);
                                break;
                            case WeaponCategory.SniperRifle:
                                SetCurrentItemController(_sniperRifleItemController);
                                _sniperRifleItemController.ItemWasSelected(itemHolder);
                                break;
                            case WeaponCategory.Shotgun:
                                SetCurrentItemController(_shotgunRifleItemController);
                                _shotgunRifleItemController.ItemWasSelected(itemHolder);
                                break;
                            case WeaponCategory.GrenadeLauncher:
                                SetCurrentItemController(_grenadeLauncherItemController);
                                _grenadeLauncherItemController.ItemWasSelected(itemHolder);
                                break;
                        }
                    } else if (itemHolder.Item.Weapon.HandyToolsProperties.Initialized) {
                        SetCurrentItemController(_meleeItemController);
                        _currentItemController.ItemWasSelected(itemHolder);
                    }
                }
            } else if (itemHolder.Item.BaseProperties.ItemCategory == ItemCategory.GroundPlaced) {
                SetCurrentItemController(_groundplacedItemController);
                _currentItemController.ItemWasSelected(itemHolder);
                return true;
            } else if (itemHolder.Item.BaseProperties.ItemCategory == ItemCategory.Construction) {
                // Only the construction detail checks CanBuild; custom and plan items switch
                // regardless, and a construction item with none of these properties initialized
                // still returns true without switching.
                if (itemHolder.Item.Construction.ConstructionDetailProperties.Initialized) {
                    if (CanBuild) {
                        SetCurrentItemController(_constructionItemController);
                        _currentItemController.ItemWasSelected(itemHolder);
                        return true;
                    } else {
                        return false;
                    }
                } else if (itemHolder.Item.Construction.ConstructionCustomProperties.Initialized) {
                    SetCurrentItemController(_constructionCustomItemController);
                    _currentItemController.ItemWasSelected(itemHolder);
                    return true;
                } else if (itemHolder.Item.Construction.ConstructionPlanProperties.Initialized) {
                    SetCurrentItemController(_constructionPlanItemController);
                    _currentItemController.ItemWasSelected(itemHolder);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only called from UseItem after BlueprintProperties.Initialized was checked, so there it
        /// returns true and UseItem returns false.
        /// </summary>
        private bool UseBlueprint(ItemHolder itemHolder) {
            return itemHolder.Item.BlueprintProperties.Initialized;
        }

        /// <summary>
        /// Keeps the controller in step with the quick-slot panel: no active slot forces empty
        /// hands (skipped when already empty, so the previous-item record is not overwritten by the
        /// empty controller), and an active slot holding a different item from the controller's
        /// also drops to empty hands rather than selecting that item.
        /// </summary>
        public void UpdateItem() {
            if (!_player.PlayerUiController.GameScreenView.QuickSlotsPanel.HasActiveItem()) {
                if (_currentItemController != _emptyItemController) {
                    SetEmptyHands();
                }
            } else {
                QuickSlotViewController selectedSlot = _player.PlayerUiController.GameScreenView.QuickSlotsPanel.ActiveSlotView;
                if (_currentItemController.SelectedItem != selectedSlot.ItemHolder) {
                    SetEmptyHands();
                }
            }
        }

        #region Actions

        /// <summary>
        /// Each action in this region forwards straight to the current controller and so needs one
        /// to be set.
        /// </summary>
        public void AttackStarted() {
            _currentItemController.AttackStarted();
        }

        public void AttackStopped() {
            _currentItemController.AttackStopped();
        }

        public void ReloadClicked() {
            _currentItemController.ReloadClicked();
        }

        public void PlusClicked() {
            _currentItemController.PlusClicked();
        }

        public void MinusClicked() {
            _currentItemController.MinusClicked();
        }

        public void RotateClicked() {
            _currentItemController.RotateClicked();
        }

        public void GridClicked(bool state) {
            _currentItemController.GridClicked(state);
        }

        public void ShowItemMenuClicked() {
            _currentItemController.ShowItemMenuClicked();
        }
        #endregion

        public BaseItemController GetCurrentItemController() {
            return _currentItemController;
        }

        /// <summary>
        /// The outgoing controller's selected item and the controller itself are recorded, then it
        /// is disabled. Passing the controller already current still does this, so after two
        /// SetEmptyHands calls the previous controller is the empty one. Only the empty controller
        /// gets ItemWasSelected here (with null); for any other controller the caller must call
        /// ItemWasSelected after this returns, which every selection path in this class does.
        /// </summary>
        private void SetCurrentItemController(BaseItemController itemController) {
            if (_currentItemController != null) {
                _prevSelectedItem = _currentItemController.SelectedItem;
                _previousItemController = _currentItemController;
                _currentItemController.DisableController();
            }
            _currentItemController = itemController;
            if (_currentItemController == _emptyItemController) {
                _emptyItemController.ItemWasSelected(null);
            }
        }

        /// <summary>
        /// Car and boat controllers were built with NoHands and are selected with no item.
        /// </summary>
        public void SetCarHands() {
            SetCurrentItemController(_carItemController);
            _carItemController.ItemWasSelected(null);
        }

        public void SetBoatHands() {
            SetCurrentItemController(_boatItemController);
            _boatItemController.ItemWasSelected(null);
        }

        /// <summary>
        /// Drops to empty hands when the held item can't be used underwater; with nothing selected
        /// the controller stays as it is.
        /// </summary>
        public void UnderwaterOn() {
            if (_currentItemController.SelectedItem != null &&
                !_currentItemController.SelectedItem.Item.BaseProperties.IsUsedUnderwater) {
                SetEmptyHands();
            }
        }

        public void SetEmptyHands() {
            SetCurrentItemController(_emptyItemController);
        }

        /// <summary>
        /// Disabling and enabling act on the current controller without switching it or touching
        /// the previous-item record.
        /// </summary>
        public void DisableCurrentController() {
            _currentItemController.DisableController();
        }

        public void EnableCurrentController() {
            _currentItemController.EnableController();
        }

        public void BackToPreviousItem() {
            // The stored item is read before SetCurrentItemController, because that call
            // overwrites _prevSelectedItem with the outgoing controller's selection.
            ItemHolder prevItem = _prevSelectedItem;
            SetCurrentItemController( _previousItemController );
            _currentItemController.ItemWasSelected(prevItem);
        }

        /// <summary>
        /// The grab controller is selected with no item and then given the grabbed object's
        /// transform; the cast is needed because the field is typed as the base controller.
        /// </summary>
        public void GrabItem(GameObject grabGameObject) {
            SetCurrentItemController(_grabItemController);
            _grabItemController.ItemWasSelected(null);
            ((GrabItemController)_grabItemController).SetGrabbedItem(grabGameObject.transform);
        }

        /// <summary>
        /// Release goes through the grab controller's AttackStarted; when no grab controller is
        /// current this does nothing and returns false.
        /// </summary>
        public bool StopGrabItem () {
            if (_currentItemController is GrabItemController) {
                _currentItemController.AttackStarted();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same sequence as GrabItem, handing the grab-world controller a WorldItem instead of a
        /// transform.
        /// </summary>
        public void GrabWorldItem(WorldItem worldItem) {
            SetCurrentItemController(_grabWorldItemController);
            _grabWorldItemController.ItemWasSelected(null);
            ((GrabWorldItemController)_grabWorldItemController).SetGrabbedWorldItem(worldItem);
        }

        public bool StopGrabWorldItem() {
            if (_currentItemController is GrabWorldItemController) {
                _currentItemController.AttackStarted();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Toggles the aim controller's mode and colours the button from the resulting mode. Unlike
        /// the AutoAimEnabled setter, this neither checks the held weapon nor changes the stored
        /// flag.
        /// </summary>
        public void AutoAimChanged() {
            if (_player.PlayerAutoAimController.AutoAimMode) {
                _player.PlayerAutoAimController.DisableAutoAim();
            } else {
                _player.PlayerAutoAimController.EnableAutoAim();
            }
            _player.PlayerUiController.GameScreenView.ActionButtons.ChangeAutoAimButtonColor( _player.PlayerAutoAimController.AutoAimMode );
        }

        /// <summary>
        /// The button colour is read back from AutoAimMode after the change rather than taken from
        /// the argument.
        /// </summary>
        public void EnableAutoAim(bool flag) {
            if (flag) {
                _player.PlayerAutoAimController.EnableAutoAim();
            } else {
                _player.PlayerAutoAimController.DisableAutoAim();
            }
            _player.PlayerUiController.GameScreenView.ActionButtons.ChangeAutoAimButtonColor( _player.PlayerAutoAimController.AutoAimMode );
        }

        public void EnableAutoAimButton(bool newState) {
            _player.PlayerUiController.GameScreenView.ActionButtons.AutoAimButton.SetActive(newState);
        }

        #region Update
        /// <summary>
        /// Frame ticks reach the controller only while a controller has been set and the player
        /// camera is enabled.
        /// </summary>
        private void Update() {
            if (_currentItemController != null && _player.PlayerCameraFxController.PlayerCamera.enabled) {
                _currentItemController.ManualUpdate( Time.deltaTime );
            }
        }
        #endregion

        #region Auto Aim

        public bool CurrentManualAimState;
        /// <summary>
        /// Set while an aim transition runs; ManualAimChanged ignores further calls until the
        /// controller invokes the callback that clears it.
        /// </summary>
        private bool _inAimAnimation;

        /// <summary>
        /// Flips CurrentManualAimState and hands the new state to the current controller with a
        /// completion callback; e.g. starting from false, one call requests true, and a second call
        /// before the callback fires is a no-op, so the state stays true.
        /// </summary>
        public void ManualAimChanged() {
            if (!_inAimAnimation) {
                _inAimAnimation = true;
                CurrentManualAimState = !CurrentManualAimState;
                _currentItemController.ManualAimChanged(CurrentManualAimState, delegate {
                    _inAimAnimation = false;
                });
            }
        }
        #endregion
    }
}
