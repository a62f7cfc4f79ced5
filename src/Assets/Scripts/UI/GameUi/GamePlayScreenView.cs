/*
 * Owns the gameplay HUD widgets and panels, switches their visibility by named screen mode, and
 * shows item tooltips. Setup takes two steps. OnInitialize creates the car and boat control panels
 * and starts in HUD_EmptyWithOptions. InitializeAfterPlayerVC, which needs the level's player
 * controller, creates the inventory, craft and map panels, initializes every widget and switches
 * to HUD_Simple. SetScreenMode is the one place that decides which widgets are on for each mode,
 * records the previous mode and sets LockMovement. Tooltips reuse one cached view while the
 * requested type matches.
 */
using UI.GameUi.Craft;
using UI.GameUi.GameInventory;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.World.Technics;
using Models.Items;
using UI.GameUi.HUD;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UI.UiHelpScripts.Tooltips;
using UnityEngine;

namespace UI.GameUi
{
    public class GamePlayScreenView : UiBaseScreenView
    {
        /// <summary>
        /// Widgets set in the inspector. InitializeAfterPlayerVC calls the initializer of each
        /// before switching to HUD_Simple.
        /// </summary>
        public UiPlayerStatsView StatsView;
        /// <summary>
        /// Replaced in InitializeAfterPlayerVC by the view that DisplayManager shows. The same
        /// happens to CraftPanel and MapPanel.
        /// </summary>
        public PlayerInventoryInteractionPanel PlayerInventoryInteractionPanel;
        public QuickslotsPanel QuickSlotsPanel;
        public CraftPanel CraftPanel;
        public UiMapViewPanel MapPanel;
        public UiGameTimeWidget GameTimeWidget;
        public UiGameTemperatureWidget UiGameTemperatureWidget;
        public NotificationWidget NotificationWidget;
        public UiResourceIncomeWidget ResourceIncomeWidget;
        public UiWeaponViewHud WeaponViewHud;
        public UiCraftViewHud CraftViewHud;

        /// <summary>
        /// Hidden at the end of InitializeAfterPlayerVC. No screen mode changes it.
        /// </summary>
        public GameObject NoConstructionGo;
        public UiBaseBuildingStateInfo BaseBuildingStateInfoView;
        public SniperRifleAimView SniperRifleAimView;
       
        public UiActionButtonsView ActionButtons;
        public UiConstructionButtonsView ConstructionButtons;
        public UiModeButtonsView ModeButtons;
        public UiMapButtonsView MapButtons;
        public GameObject OptionsButton;
        public UiInteractiveObjectHintView InteractiveObjectHint;

        public UiCrosshairView CrosshairView;

        /// <summary>
        /// Both vehicle panels are replaced in OnInitialize by views that DisplayManager creates,
        /// so any inspector value is overwritten.
        /// </summary>
        public UiCarControlPanel CarControlPanel;
        public UiBoatControlPanel BoatControlPanel;
        public UiScreenEffectsController UiScreenEffects;
        
        public UiJoystickController UiJoystickController;

        /// <summary>
        /// The single cached tooltip instance. ShowTooltip reuses it while the requested type
        /// matches, and CreateTooltipView replaces it.
        /// </summary>
        private UIbaseTooltip _tooltipView;

        protected override void OnInitialize()
        {
            UIEventListener.Get(OptionsButton).onClick += OptionsButtonPressed;

            // The vehicle panels are created before any mode is set, because every branch of
            // SetScreenMode calls Show or Hide on both of them.
            BoatControlPanel = GameManager.DisplayManager
                .ShowPanelView("BoatControlPanel")
                as UiBoatControlPanel;
            // Anchors the panel to this screen's transform and rescales it to match.
            BoatControlPanel.SetAnchorsToWidgetAndRescaleSize(transform);

            CarControlPanel = GameManager.DisplayManager
                .ShowPanelView("CarControlPanel")
                as UiCarControlPanel;
            CarControlPanel.SetAnchorsToWidgetAndRescaleSize(transform);

            PreviousScreenMode = "HUD_EmptyWithOptions";

            // Until the player exists, everything is hidden except the options button.
            SetScreenMode("HUD_EmptyWithOptions");
        }

        public void InitializeAfterPlayerVC()
        {
            // Must run after the level's player controller exists, since the quickslots are bound
            // to its inventory below.
            PlayerViewController playerVc = GameManager.DataManager.MainGameLogic.LevelManager.Player;

            // The as cast yields null if DisplayManager returns a view of another type.
            PlayerInventoryInteractionPanel =
                GameManager.DisplayManager.ShowPanelView("PlayerInventoryInteractionPanel") as PlayerInventoryInteractionPanel;

            CraftPanel =
                GameManager.DisplayManager.ShowPanelView("CraftPanel") as CraftPanel;

            MapPanel = GameManager.DisplayManager
                .ShowPanelView("MapPanel") as UiMapViewPanel;

            QuickSlotsPanel.Initialize();
            // The quickslots show the player's own inventory, the same one
            // UiActionsWithItemsWidget equips into.
            QuickSlotsPanel.SetInventory(playerVc.GlobalPlayer.InventoryController.PlayerInventory);

            CrosshairView.Initialize();
            SniperRifleAimView.Initialize();
            StatsView.Initialize();
            ResourceIncomeWidget.Initialize();
            InteractiveObjectHint.Initialize();
            GameTimeWidget.Initialize();
            UiGameTemperatureWidget.Initialize();

            // These panels were created in OnInitialize, so this method must run after it.
            CarControlPanel.InitializeAfterPlayerInit();
            BoatControlPanel.InitializeAfterPlayerInit();
            CraftViewHud.Initialize();
            WeaponViewHud.Initialize();

            ActionButtons.Initialize();
            ConstructionButtons.Initialize();
            ModeButtons.Initialize();
            MapButtons.Initialize();

            BaseBuildingStateInfoView.Initialize();

            UiJoystickController.Init(GameManager);

            PreviousScreenMode = "HUD_Simple";
            // Switches to HUD_Simple now that every widget has been initialized.
            SetScreenMode("HUD_Simple");
            NoConstructionGo.SetActive(false);
        }

        public override void SetScreenModeIfItsNotEqualsCurrent(string screenModeName)
        {
            // Skipping an equal mode keeps PreviousScreenMode intact. For example, calling
            // SetScreenMode("HUD_Map") while already in HUD_Map would set PreviousScreenMode to
            // HUD_Map and lose the mode to return to.
            if (ScreenMode != screenModeName)
            {
                SetScreenMode(screenModeName);
            }
        }

        public override void SetScreenMode(string screenModeName)
        {
            // Recorded before ScreenMode changes, even when both values are equal.
            PreviousScreenMode = ScreenMode; 
            ScreenMode = screenModeName;

            // Reset on every change. Only HUD_Inventory, HUD_Map and HUD_Map_Travel set it back to
            // true.
            LockMovement = false;

            // Each branch sets widget visibility directly instead of relative to the previous
            // mode. A name matching no branch changes only ScreenMode, PreviousScreenMode and
            // LockMovement, and leaves the widgets as they were.
            if (screenModeName == "HUD_Simple")
            {
                StatsView.Enable();
                GameTimeWidget.Enable();
                UiGameTemperatureWidget.Enable();
                InteractiveObjectHint.Enable();

                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Enable();
                WeaponViewHud.Disable();

                ActionButtons.Enable();
                ConstructionButtons.Disable();
                ModeButtons.Enable();

                CrosshairView.Enable();

                SniperRifleAimView.Disable();

                MapButtons.Enable();
                // Map buttons get SetMode(false) in every mode that enables them, except HUD_Boat,
                // which passes true.
                MapButtons.SetMode(false);
                
                QuickSlotsPanel.gameObject.SetActive(true);
                OptionsButton.SetActive(true);
            }
            else if (screenModeName == "HUD_Empty")
            {
                // HUD_Empty hides everything, including the options button.
                StatsView.Disable();
                GameTimeWidget.Disable();
                UiGameTemperatureWidget.Disable();
                InteractiveObjectHint.Disable();

                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Disable();
                WeaponViewHud.Disable();

                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();

                CrosshairView.Disable();

                SniperRifleAimView.Disable();

                MapButtons.Disable();

                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(false);
            }
            else if (screenModeName == "HUD_EmptyWithOptions")
            {
                // HUD_EmptyWithOptions is the same as HUD_Empty except that the options button
                // stays visible.
                StatsView.Disable();
                GameTimeWidget.Disable();
                UiGameTemperatureWidget.Disable();
                InteractiveObjectHint.Disable();

                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Disable();
                WeaponViewHud.Disable();

                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();

                CrosshairView.Disable();

                SniperRifleAimView.Disable();

                MapButtons.Disable();

                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(true);
            }
            else if(screenModeName == "HUD_Inventory")
            {
                // HUD_Inventory keeps only the stats and quickslots of the HUD, hides options and
                // locks movement.
                StatsView.Enable();
                GameTimeWidget.Disable();
                UiGameTemperatureWidget.Disable();
                InteractiveObjectHint.Disable();

                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Disable();
                WeaponViewHud.Disable();

                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();

                CrosshairView.Disable();

                SniperRifleAimView.Disable();

                MapButtons.Disable();
                
                QuickSlotsPanel.gameObject.SetActive(true);
                OptionsButton.SetActive(false);
                
                LockMovement = true;
            }
            else if(screenModeName == "HUD_Car")
            {
                // HUD_Car shows the car control panel with stats, time and temperature. Quickslots
                // and map buttons are hidden.
                StatsView.Enable();
                GameTimeWidget.Enable();
                UiGameTemperatureWidget.Enable();
                InteractiveObjectHint.Disable();

                CarControlPanel.Show();
                BoatControlPanel.Hide();

                CraftViewHud.Disable();
                WeaponViewHud.Disable();

                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();

                CrosshairView.Disable();
                
                SniperRifleAimView.Disable();
                
                MapButtons.Disable();
                
                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(true);
            }
            else if (screenModeName == "HUD_Boat")
            {
                // HUD_Boat matches HUD_Car except that it shows the boat panel instead and enables
                // the map buttons with SetMode(true).
                StatsView.Enable();
                GameTimeWidget.Enable();
                UiGameTemperatureWidget.Enable();
                InteractiveObjectHint.Disable();

                CarControlPanel.Hide();
                BoatControlPanel.Show();

                CraftViewHud.Disable();
                WeaponViewHud.Disable();

                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();

                CrosshairView.Disable();
                
                SniperRifleAimView.Disable();
                
                MapButtons.Enable();
                MapButtons.SetMode(true);
                
                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(true);
            }
            else if (screenModeName == "HUD_Construction")
            {
                // HUD_Construction shows the construction buttons with their plus/minus buttons
                // and the grid off. HUD_Groundplaced is the same except that plus/minus is hidden
                // and the grid is on.
                StatsView.Enable();
                GameTimeWidget.Enable();
                UiGameTemperatureWidget.Enable();
                InteractiveObjectHint.Enable();

                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Enable();
                WeaponViewHud.Disable();

                ActionButtons.Enable();
                ConstructionButtons.Enable();
                ConstructionButtons.EnablePlusMinusButton();
                ConstructionButtons.SetGridState(false);

                ModeButtons.Enable();

                CrosshairView.Disable();
                
                SniperRifleAimView.Disable();
                
                MapButtons.Enable();
                MapButtons.SetMode(false);
                
                QuickSlotsPanel.gameObject.SetActive(true);
                OptionsButton.SetActive(true);
            }
            else if (screenModeName == "HUD_Weapon")
            {
                // HUD_Weapon is HUD_Simple with the weapon HUD also enabled.
                StatsView.Enable();
                GameTimeWidget.Enable();
                UiGameTemperatureWidget.Enable();
                InteractiveObjectHint.Enable();

                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Enable();
                WeaponViewHud.Enable();

                ActionButtons.Enable();
                ConstructionButtons.Disable();
                ModeButtons.Enable();

                CrosshairView.Enable();
                
                SniperRifleAimView.Disable();
                
                MapButtons.Enable();
                MapButtons.SetMode(false);
                
                QuickSlotsPanel.gameObject.SetActive(true);
                OptionsButton.SetActive(true);
            }
            else if (screenModeName == "HUD_Death")
            {
                // HUD_Death hides the stats and every control but keeps time and temperature
                // visible.
                StatsView.Disable();
                GameTimeWidget.Enable();
                UiGameTemperatureWidget.Enable();
                InteractiveObjectHint.Disable();

                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Disable();
                WeaponViewHud.Disable();

                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();

                CrosshairView.Disable();
                
                SniperRifleAimView.Disable();
                
                MapButtons.Disable();

                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(false);
            }
            else if (screenModeName == "HUD_Groundplaced")
            {
                StatsView.Enable();
                GameTimeWidget.Enable();
                UiGameTemperatureWidget.Enable();
                InteractiveObjectHint.Enable();

                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Enable();
                WeaponViewHud.Disable();

                ActionButtons.Enable();
                ConstructionButtons.Enable();
                ConstructionButtons.DisalbePlusMinusButton();
                ConstructionButtons.SetGridState(true);

                ModeButtons.Enable();

                CrosshairView.Disable();
                
                SniperRifleAimView.Disable();
                
                MapButtons.Enable();
                MapButtons.SetMode(false);
                
                QuickSlotsPanel.gameObject.SetActive(true);
                OptionsButton.SetActive(true);
            }
            else if (screenModeName == "HUD_Map")
            {
                // HUD_Map leaves only time and temperature visible, hides options and locks
                // movement.
                StatsView.Disable();
                GameTimeWidget.Enable();
                UiGameTemperatureWidget.Enable();
                InteractiveObjectHint.Disable();

                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Disable();
                WeaponViewHud.Disable();

                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();

                CrosshairView.Disable();
                
                SniperRifleAimView.Disable();
                
                MapButtons.Disable();
                
                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(false);
                
                LockMovement = true;
            }
            else if (screenModeName == "HUD_Map_Travel")
            {
                // HUD_Map_Travel is the same as HUD_Map except that the options button stays
                // visible.
                StatsView.Disable();
                GameTimeWidget.Enable();
                UiGameTemperatureWidget.Enable();
                InteractiveObjectHint.Disable();

                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Disable();
                WeaponViewHud.Disable();

                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();

                CrosshairView.Disable();
                
                SniperRifleAimView.Disable();
                
                MapButtons.Disable();
                
                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(true);
                
                LockMovement = true;
            }
            else if (screenModeName == "HUD_Sniper_Aim")
            {
                // HUD_Sniper_Aim swaps the crosshair for the sniper aim view and keeps stats, the
                // weapon HUD and action buttons. MapButtons is not touched here, so it keeps
                // whatever state the previous mode left.
                StatsView.Enable();
                GameTimeWidget.Disable();
                UiGameTemperatureWidget.Disable();
                InteractiveObjectHint.Disable();

                CarControlPanel.Hide();
                BoatControlPanel.Hide();

                CraftViewHud.Disable();
                WeaponViewHud.Enable();

                ActionButtons.Enable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();

                CrosshairView.Disable();

                SniperRifleAimView.Enable();

                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(false);
            }
        }

        public void CloseCraftPanelIfShowing()
        {
            // CraftPanel is assigned in InitializeAfterPlayerVC. The IsShowing check means Hide is
            // called only on a visible panel.
            if (CraftPanel.IsShowing)
            {
                CraftPanel.Hide();
            }
        }

        public void ClosePlayerInventoryIfShowing()
        {
            // Same pattern for the inventory panel, which is also assigned in
            // InitializeAfterPlayerVC.
            if (PlayerInventoryInteractionPanel.IsShowing)
            {
                PlayerInventoryInteractionPanel.Hide();
            }
        }

        public override UIbaseTooltip ShowTooltip(UiTooltipType tooltipType, object dataModel, System.Collections.Generic.Dictionary<string, object> showParams)
        {
            // Reuses the cached view only when it exists and has the same tooltip type. It is then
            // rebound to the new data, moved and re-enabled.
            if (_tooltipView != null && _tooltipView.TooltipType == tooltipType)
            {
                _tooltipView.SetDataContext(tooltipType, dataModel);
                // showParams must contain "parentLocalCorners" holding a boxed Vector3. A missing
                // key throws KeyNotFoundException, and a value of another type throws
                // InvalidCastException.
                _tooltipView.Reposition((Vector3)showParams["parentLocalCorners"]);
                _tooltipView.Enable();
                return _tooltipView;
            }
            // A different type, or no cached view yet, goes through CreateTooltipView, which may
            // return null.
            return CreateTooltipView(tooltipType, dataModel, showParams);
        }

        #region private
        private UIbaseTooltip CreateTooltipView(UiTooltipType tooltipType, object dataModel, System.Collections.Generic.Dictionary<string, object> showParams)
        {
            // Only ItemHolderSlot tooltips can be created. Any other type returns null and leaves
            // the cached view unchanged.
            if (tooltipType == UiTooltipType.ItemHolderSlot)
            {
                GameObject go = null;
                if (tooltipType == UiTooltipType.ItemHolderSlot)
                {
                    // Adds a child under TooltipsRoot from the ItemHolderTooltip reference.
                    go = AssetResourcesManager.AddChildFromReference(TooltipsRoot, "ItemHolderTooltip");
                }
                if (go != null)
                {
                    // The new view replaces the cached one, so the next request for this type
                    // reuses it. It is initialized before its data and position are set.
                    _tooltipView = go.GetComponent<UIbaseTooltip>();
                    _tooltipView.Initialize();
                    _tooltipView.SetDataContext(tooltipType, dataModel);
                    _tooltipView.Reposition((Vector3)showParams["parentLocalCorners"]);
                    _tooltipView.Enable();
                    return _tooltipView;
                }
                // Null when no object could be added.
                return null;
            }
            return null;
        }


        #endregion
        #region private action function pool

        public void OptionsButtonPressed(GameObject go)
        {
            // Hooked to OptionsButton in OnInitialize. It opens the in-game options as a dialog
            // view.
            GameManager.DisplayManager.ShowDialogView("IngameOptionsPanel");
        }

        public void MapButtonPressed(GameObject go)
        {
            // Delegates to ShowMap on the global world controller.
            GameManager.DataManager.MainGameLogic.GlobalWorldController.ShowMap();
        }
        #endregion
    }
}
