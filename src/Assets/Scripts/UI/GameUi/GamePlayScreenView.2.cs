/*
 * Runs the in-game HUD screen. OnInitialize wires the options button, creates the car and boat
 * control panels and starts in "HUD_EmptyWithOptions". InitializeAfterPlayerVC, which needs the
 * level's player to exist, creates the inventory, craft and map panels, initializes every HUD
 * widget and switches to "HUD_Simple". From then on, SetScreenMode maps each known mode name to a
 * fixed set of shown and hidden widgets plus a movement lock, and remembers the mode it replaced.
 * Tooltips go through one cached view, which is reused while the requested tooltip type stays the
 * same.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.UI.GameUi.Craft;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.UI.GameUi.GameWidgets;
using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts.Tooltips;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi
{
    /// <summary>
    /// Screen-level view that owns the gameplay HUD widgets and switches them as a group by mode
    /// name.
    /// </summary>
    public class GamePlayScreenView : UiBaseScreenView
    {
        /// <summary>
        /// Widget references set outside this code. BoatControlPanel, CarControlPanel,
        /// PlayerInventoryInteractionPanel, CraftPanel and MapPanel are replaced at runtime by the
        /// panels that DisplayManager shows.
        /// </summary>
        public UiPlayerStatsView StatsView;
        public PlayerInventoryInteractionPanel PlayerInventoryInteractionPanel;
        public QuickslotsPanel QuickSlotsPanel;
        public CraftPanel CraftPanel;
        public UiMapViewPanel MapPanel;

        public UiResourceIncomeWidget ResourceIncomeWidget;

        public UiWeaponViewHud WeaponViewHud;
        public UiCraftViewHud CraftViewHud;

        public GameObject NoConstructionGo;
        public UiBaseBuildingStateInfo BaseBuildingStateInfoView;

        public UiActionButtonsView ActionButtons;
        public UiConstructionButtonsView ConstructionButtons;
        public UiModeButtonsView ModeButtons;
        public GameObject OptionsButton;
        public UiInteractiveObjectHintView InteractiveObjectHint;
        public UiCrosshairView CrosshairView;
        public UiCarControlPanel CarControlPanel;
        public UiBoatControlPanel BoatControlPanel;

        public UiScreenEffectsController UiScreenEffects;
        public UiJoystickController UiJoystickController;

        /// <summary>
        /// The single cached tooltip. ShowTooltip reuses it when the type matches, and
        /// CreateTooltipView overwrites it with each new view.
        /// </summary>
        private UIbaseTooltip _tooltipView;

        /// <summary>
        /// The car and boat panels must exist before the SetScreenMode call below, because every
        /// mode branch calls Hide on both of them.
        /// </summary>
        protected override void OnInitialize()
        {
            UIEventListener.Get(OptionsButton).onClick += OptionsButtonPressed;

            BoatControlPanel = GameManager.DisplayManager.ShowPanelView("BoatControlPanel") as UiBoatControlPanel;
            // Each created panel is anchored to this screen's transform; the car panel below gets
            // the same treatment.
            BoatControlPanel.SetAnchorsToWidgetAndRescaleSize(transform);

            CarControlPanel = GameManager.DisplayManager.ShowPanelView("CarControlPanel") as UiCarControlPanel;
            CarControlPanel.SetAnchorsToWidgetAndRescaleSize(transform);
            
            PreviousScreenMode = "HUD_EmptyWithOptions";
            SetScreenMode("HUD_EmptyWithOptions");
        }

        /// <summary>
        /// Second initialization stage, run after OnInitialize and once the level manager has a
        /// player, since it reads that player's inventory. It leaves the screen in "HUD_Simple"
        /// with NoConstructionGo hidden.
        /// </summary>
        public void InitializeAfterPlayerVC()
        {
            var player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel = GameManager.DisplayManager.ShowPanelView("PlayerInventoryInteractionPanel") 
                as PlayerInventoryInteractionPanel;
            CraftPanel = GameManager.DisplayManager.ShowPanelView("CraftPanel") as CraftPanel;
            MapPanel = GameManager.DisplayManager.ShowPanelView("MapPanel") as UiMapViewPanel;

            // Initialize runs first, with a null argument, and only then is the panel bound to the
            // player's inventory.
            QuickSlotsPanel.Initialize(null);
            QuickSlotsPanel.SetInventory(player.InventoryController.PlayerInventory);

            CrosshairView.Initialize();
            StatsView.Initialize();
            ResourceIncomeWidget.Initialize();
            InteractiveObjectHint.Initialize();
            CarControlPanel.InitializeAfterPlayerInit();
            BoatControlPanel.InitializeAfterPlayerInit();
            CraftViewHud.Initialize();
            WeaponViewHud.Initialize();
            ActionButtons.Initialize();
            ConstructionButtons.Initialize();
            ModeButtons.Initialize();
            BaseBuildingStateInfoView.Initialize();

            // The joystick controller gets the GameManager rather than a widget-style Initialize
            // call.
            UiJoystickController.Init(GameManager);

            PreviousScreenMode = "HUD_Simple";
            SetScreenMode("HUD_Simple");
            // No screen mode touches NoConstructionGo, so it stays hidden until other code shows
            // it.
            NoConstructionGo.SetActive(false);
        }

        /// <summary>
        /// Calling SetScreenMode with the mode already active would copy the current mode into
        /// PreviousScreenMode and lose the earlier one. This guard keeps PreviousScreenMode intact.
        /// </summary>
        public override void SetScreenModeIfItsNotEqualsCurrent(string screenModeName)
        {
            if(ScreenMode != screenModeName)
            {
                SetScreenMode(screenModeName);
            }
        }

        /// <summary>
        /// Records the outgoing mode, clears the movement lock, then applies the branch that
        /// matches the name. An unknown name still updates ScreenMode and PreviousScreenMode but
        /// leaves every widget as it was.
        /// </summary>
        public override void SetScreenMode(string screenModeName)
        {
            PreviousScreenMode = ScreenMode;
            ScreenMode = screenModeName;
            // Only "HUD_Inventory", "HUD_Map" and "HUD_Map_Travel" set the lock back to true.
            LockMovement = false;

            // Normal on-foot HUD: crosshair, action and mode buttons and the craft HUD are shown;
            // the weapon HUD and construction buttons are hidden.
            if(screenModeName == "HUD_Simple")
            {
                StatsView.Enable();
                InteractiveObjectHint.Enable();
                CarControlPanel.Hide();
                BoatControlPanel.Hide();
                CraftViewHud.Enable();
                WeaponViewHud.Disable();
                ActionButtons.Enable();
                ConstructionButtons.Disable();
                ModeButtons.Enable();
                CrosshairView.Enable();
                QuickSlotsPanel.gameObject.SetActive(true);
                OptionsButton.SetActive(true);
            }
            else if(screenModeName == "HUD_Empty")
            {
                StatsView.Disable();
                InteractiveObjectHint.Disable();
                CarControlPanel.Hide();
                BoatControlPanel.Hide();
                CraftViewHud.Disable();
                WeaponViewHud.Disable();
                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();
                CrosshairView.Disable();
                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(false);
            }
            else if(screenModeName == "HUD_EmptyWithOptions")
            {
                StatsView.Disable();
                InteractiveObjectHint.Disable();
                CarControlPanel.Hide();
                BoatControlPanel.Hide();
                CraftViewHud.Disable();
                WeaponViewHud.Disable();
                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();
                CrosshairView.Disable();
                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(true);
            }
            else if(screenModeName == "HUD_Inventory")
            {
                StatsView.Enable();
                InteractiveObjectHint.Disable();
                CarControlPanel.Hide();
                BoatControlPanel.Hide();
                CraftViewHud.Disable();
                WeaponViewHud.Disable();
                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();
                CrosshairView.Disable();
                QuickSlotsPanel.gameObject.SetActive(true);
                OptionsButton.SetActive(false);
                LockMovement = true;
            }
            else if(screenModeName == "HUD_Car")
            {
                StatsView.Enable();
                InteractiveObjectHint.Disable();
                CarControlPanel.Show();
                BoatControlPanel.Hide();
                CraftViewHud.Disable();
                WeaponViewHud.Disable();
                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();
                CrosshairView.Disable();
                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(true);
            }
            else if(screenModeName == "HUD_Boat")
            {
                StatsView.Enable();
                InteractiveObjectHint.Disable();
                CarControlPanel.Hide();
                BoatControlPanel.Show();
                CraftViewHud.Disable();
                WeaponViewHud.Disable();
                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();
                CrosshairView.Disable();
                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(true);
            }
            else if(screenModeName == "HUD_Construction")
            {
                StatsView.Enable();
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
                QuickSlotsPanel.gameObject.SetActive(true);
                OptionsButton.SetActive(true);
            }
            else if(screenModeName == "HUD_Weapon")
            {
                StatsView.Enable();
                InteractiveObjectHint.Enable();
                CarControlPanel.Hide();
                BoatControlPanel.Hide();
                CraftViewHud.Enable();
                WeaponViewHud.Enable();
                ActionButtons.Enable();
                ConstructionButtons.Disable();
                ModeButtons.Enable();
                CrosshairView.Enable();
                QuickSlotsPanel.gameObject.SetActive(true);
                OptionsButton.SetActive(true);
            } else if(screenModeName == "HUD_Death")
            {
                StatsView.Disable();
                InteractiveObjectHint.Disable();
                CarControlPanel.Hide();
                BoatControlPanel.Hide();
                CraftViewHud.Disable();
                WeaponViewHud.Disable();
                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();
                CrosshairView.Disable();
                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(false);
            }
            else if(screenModeName == "HUD_Groundplaced")
            {
                StatsView.Enable();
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
                QuickSlotsPanel.gameObject.SetActive(true);
                OptionsButton.SetActive(true);
            }
            else if(screenModeName == "HUD_Map")
            {
                StatsView.Disable();
                InteractiveObjectHint.Disable();
                CarControlPanel.Hide();
                BoatControlPanel.Hide();
                CraftViewHud.Disable();
                WeaponViewHud.Disable();
                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();
                CrosshairView.Disable();
                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(false);
                LockMovement = true;
            } else if(screenModeName == "HUD_Map_Travel")
            {
                StatsView.Disable();
                InteractiveObjectHint.Disable();
                CarControlPanel.Hide();
                BoatControlPanel.Hide();
                CraftViewHud.Disable();
                WeaponViewHud.Disable();
                ActionButtons.Disable();
                ConstructionButtons.Disable();
                ModeButtons.Disable();
                CrosshairView.Disable();
                QuickSlotsPanel.gameObject.SetActive(false);
                OptionsButton.SetActive(true);
                LockMovement = true;
            }
        }

        /// <summary>
        /// CraftPanel is assigned only in InitializeAfterPlayerVC, so that method must have run
        /// before this is called.
        /// </summary>
        public void CloseCraftPanelIfShowing()
        {
            if(CraftPanel.IsShowing)
            {
                CraftPanel.Hide();
            }
        }

        /// <summary>
        /// PlayerInventoryInteractionPanel is likewise assigned only in InitializeAfterPlayerVC.
        /// </summary>
        public void ClosePlayerInventoryIfShowing()
        {
            if(PlayerInventoryInteractionPanel.IsShowing)
            {
                PlayerInventoryInteractionPanel.Hide();
            }
        }

        /// <summary>
        /// showParams must contain "parentLocalCorners" holding a Vector3. A missing key throws
        /// KeyNotFoundException, and a value of another type fails the cast.
        /// </summary>
        public override UIbaseTooltip ShowTooltip(UiTooltipType tooltipType, object dataModel, Dictionary<string, object> showParams)
        {
            if(_tooltipView != null && _tooltipView.TooltipType == tooltipType)
            {
                _tooltipView.SetDataContext(tooltipType, dataModel);
                _tooltipView.Reposition((Vector3)showParams["parentLocalCorners"]);
                _tooltipView.Enable();
                return _tooltipView;
            }

            // Reached when there is no cached view or its type differs; the result may be null.
            return CreateTooltipView(tooltipType, dataModel, showParams);
        }

        /// <summary>
        /// Only ItemHolderTooltip produces a view; any other type returns null and leaves the cache
        /// unchanged.
        /// </summary>
        private UIbaseTooltip CreateTooltipView(UiTooltipType tooltipType, object dataModel, Dictionary<string, object> showParams)
        {
            if(tooltipType == UiTooltipType.ItemHolderTooltip)
            {
                GameObject newTooltipGo = null;

                if(tooltipType == UiTooltipType.ItemHolderTooltip)
                {
                    // The tooltip is instantiated under TooltipsRoot from the "ItemHolderTooltip"
                    // reference. If that yields no object, the method returns null.
                    newTooltipGo = AssetResourcesManager.AddChildFromReference(TooltipsRoot, "ItemHolderTooltip");
                }

                if(newTooltipGo != null)
                {
                    // The new view replaces the cached one. Initialize runs before the data
                    // context, position and enable steps.
                    _tooltipView = newTooltipGo.GetComponent<UIbaseTooltip>();
                    _tooltipView.Initialize();
                    _tooltipView.SetDataContext(tooltipType, dataModel);
                    _tooltipView.Reposition((Vector3)showParams["parentLocalCorners"]);
                    _tooltipView.Enable();

                    return _tooltipView;
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// Click handler registered in OnInitialize; it opens the in-game options dialog.
        /// </summary>
        public void OptionsButtonPressed(GameObject go)
        {
            GameManager.DisplayManager.ShowDialogView("IngameOptionsPanel");
        }
    }
}
