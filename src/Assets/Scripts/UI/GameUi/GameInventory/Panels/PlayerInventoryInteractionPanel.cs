/*
 * Player inventory screen that combines world widgets, life stats, the bag inventory, money, item
 * actions and a right-side button block. It has one child area that the inbox panel and custom
 * panels share. OnInitialize sets up every widget, creates the inbox panel inside
 * RootForChildPanels and then hides itself, so the screen is opened later through ShowWithInbox or
 * ShowWithParams. ShowWithInbox closes any custom child and restores the inbox header and buttons;
 * ShowWithParams hides the inbox and builds a custom panel named in the parameters. Showing
 * switches the screen to inventory mode and locks the quick-slot selection, and hiding reverses
 * both and refreshes equipment.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Models;
using UI.GameUi.HUD;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    
    public class PlayerInventoryInteractionPanel: UiBasePlayerPanelView
    {
        [Space]
        public UiGameTemperatureWidget GameTemperatureWidget;
        public UiGameTimeWidget GameTimeWidget;
        public UiGameDateWidget GameDateWidget;
        [Space]
        public UiPlayerLifeStatsView LifeStatsView;

        public InventorySlotsPanel BagInventorySlotsPanel;
        public UiMoneyAmountHudView MoneyAmountWidget;

        
        public UiActionsWithItemsWidget ActionsWithItemsWidget;
        public UiPlayerInventoryRightButtonBlockWidget PlayerInventoryRightButtonBlockWidget;
        
        public GameObject CloseButton;
        
        [Header("Child panel")]
        public UIWidget RootForChildPanels;
        public UISprite ChildPanelIcon;
        public UILabel ChildPanelTitle;
        
        /// <summary>
        /// Created once in OnInitialize and then only shown or hidden.
        /// </summary>
        private UiBasePanelView _inboxPanel;
        /// <summary>
        /// The custom child panel most recently created through ShowWithParams.
        /// </summary>
        private UiBasePanelView _childPanel;

        protected override void OnInitialize()
        {
            // Player is set before the widgets initialize, and OnShow and OnHide rely on it.
            Player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            
            LifeStatsView.Initialize();
            GameDateWidget.Initialize();
            GameTemperatureWidget.Initialize();
            GameTimeWidget.Initialize();

            BagInventorySlotsPanel.Initialize();
            BagInventorySlotsPanel.SetInventory(Player.GlobalPlayer.InventoryController.PlayerInventory.BagInventory);
            
            MoneyAmountWidget.Initialize();

            ActionsWithItemsWidget.Initialize();
            PlayerInventoryRightButtonBlockWidget.Initialize();
            
            // The header and button block start in inbox mode to match the inbox panel created
            // next.
            ApplyInboxPanelParams();
            
            GameObject panelGameObject = AssetResourcesManager.AddChildFromReference(RootForChildPanels.gameObject, "PlayerInboxPanel");
            _inboxPanel = panelGameObject.GetComponent<UiBasePanelView>();
            _inboxPanel.Initialize();
            // Stretches the inbox panel to fill RootForChildPanels.
            ResizeCustomPanelByPlacerSize(_inboxPanel);

            if (CloseButton != null)
            {
                UIEventListener.Get(CloseButton).onClick += CloseClicked;
            }
            
            // The panel finishes initialization hidden.
            Hide();
        }

        protected override void OnShow()
        {
            Player.PlayerUiController.GameScreenView.SetScreenModeIfItsNotEqualsCurrent("HUD_Inventory");
            
            //setting some locks
            Player.PlayerUiController.GameScreenView.QuickSlotsPanel.LockSelectedItem(true);
            
            
            BagInventorySlotsPanel.Refresh();
            
            // The actions widget starts with no slot each time the panel opens.
            ActionsWithItemsWidget.SetInventorySlot(null, false);
            
            // Paired with the removal in OnHide.
            GameManager.DisplayManager.AddActiveCameraIndependentView(this);
        }

        protected override void OnHide()
        {
            // Undoes the screen mode set in OnShow.
            Player.PlayerUiController.GameScreenView.SwitchToPreviousScreenMode();
            
            // unlocking quick slots
            Player.PlayerUiController.GameScreenView.QuickSlotsPanel.LockSelectedItem(false);
            
            
            // Equipment is refreshed on close, after any changes made in the inventory.
            Player.PlayerEquipmentController.UpdateItem();

            if (_childPanel != null)
            {
                _childPanel.Hide();
            }
            GameManager.DisplayManager.RemoveActiveCameraIndependentView(this);
        }

        public override void OnUpdate(float deltaTime)
        {
            // Child panels get per-frame updates only through this forwarding.
            if (_childPanel != null)
            {
                _childPanel.OnUpdate(deltaTime);
            }
        }

        public void ShowWithInbox()
        {
            // Leaving a custom child panel also restores the inbox title, icon and button state.
            if (_childPanel != null)
            {
                _childPanel.Close();
                ApplyInboxPanelParams();
            }

            if (!_inboxPanel.IsShowing)
            {
                _inboxPanel.Show();
            }
            
            if (!IsShowing)
            {
                Show();
            }
        }
        
        /// <summary>
        /// Returns the child panel so callers can configure it. If the parameters have no
        /// "custom_panel" entry, no new panel is made and whatever _childPanel already held is
        /// returned.
        /// </summary>
        public UiBasePanelView ShowWithParams(Dictionary<string, object> panelParams)
        {
            if (_inboxPanel != null)
            {
                _inboxPanel.Hide();
            }
            // Stored before InstantiateCustomPanel, which reads ShowParams.
            ShowParams = panelParams;
            InstantiateCustomPanel();
            if (!IsShowing)
            {
                Show();
            }
            return _childPanel;
        }

        private void InstantiateCustomPanel()
        {
            if (_childPanel != null)
            {
                _childPanel.Close();
            }

            if (ShowParams != null && ShowParams.ContainsKey("custom_panel"))
            {
                // The "custom_panel" value names the panel reference to instantiate, and the whole
                // parameter dictionary goes to that panel's Initialize.
                AddChildPanel(ShowParams["custom_panel"] as string, ShowParams);
                ResizeCustomPanelByPlacerSize(_childPanel);
            }
        }
        
        private void AddChildPanel(string panelName, Dictionary<string, object> paramDict)
        {
            GameObject panelGameObject = AssetResourcesManager.AddChildFromReference(RootForChildPanels.gameObject, panelName);
            _childPanel = panelGameObject.GetComponent<UiBasePanelView>();
            _childPanel.Initialize(paramDict);

            // A "custom_view_data" entry supplies the header icon and title; otherwise the
            // "default_view" model from static data is used. Either way the title is localized and
            // upper-cased.
            if (paramDict.ContainsKey("custom_view_data"))
            {
                PlayerCustomPanelDataModel dataModel = paramDict["custom_view_data"] as PlayerCustomPanelDataModel;
                ChildPanelIcon.SetSprite(dataModel.Icon);
                ChildPanelTitle.text = Localization.Get(dataModel.LocalizedTitle).ToUpper();
            }
            else
            {
                PlayerCustomPanelDataModel dataModel =  ModelsManager.ModelsData.CustomPanelViews["default_view"];
                ChildPanelIcon.SetSprite(dataModel.Icon);
                ChildPanelTitle.text = Localization.Get(dataModel.LocalizedTitle).ToUpper();
            }

            // Without a "panel_buttons_state" entry, the right button block is set to Empty.
            if (paramDict.ContainsKey("panel_buttons_state"))
            {
                PlayerInventoryRightButtonBlockWidget.SetCurrentState((PlayerInventoryRightButtonBlockState) paramDict["panel_buttons_state"]);
            }
            else
            {
                PlayerInventoryRightButtonBlockWidget.SetCurrentState(PlayerInventoryRightButtonBlockState.Empty);
            }
        }

        private void ResizeCustomPanelByPlacerSize(UiBasePanelView panel)
        {
            UIWidget uiWidget = panel.GetComponent<UIWidget>();
            if (uiWidget != null)
            {
                // SetRect takes x, y, width and height. A 600×400 root gives (-300, -200, 600,
                // 400), a rect centered on the root's origin that matches its size.
                uiWidget.SetRect(-RootForChildPanels.localSize.x * .5f, -RootForChildPanels.localSize.y * .5f, RootForChildPanels.localSize.x, RootForChildPanels.localSize.y);
            }
        }

        private void CloseClicked(GameObject go)
        {
            Hide();
        }

        private void ApplyInboxPanelParams()
        {
            // The inbox header and buttons come from the "inbox_panel" model.
            PlayerCustomPanelDataModel dataModel =  ModelsManager.ModelsData.CustomPanelViews["inbox_panel"];
            ChildPanelIcon.SetSprite(dataModel.Icon);
            ChildPanelTitle.text = Localization.Get(dataModel.LocalizedTitle).ToUpper();
            PlayerInventoryRightButtonBlockWidget.SetCurrentState(PlayerInventoryRightButtonBlockState.InboxPanel);
        }
    }
}
