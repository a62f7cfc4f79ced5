/*
 * Player inventory screen that combines the bag slots, life stats, game time, money, the
 * item-action widget and the right-hand button block, with an optional child panel loaded into a
 * placeholder. ShowWithParams is the entry point: it stores the parameters, replaces any child
 * panel with the one named in them, and shows the screen if it is hidden. While the screen is
 * shown, the HUD switches to inventory mode, the quick-slot selection is locked and the player
 * cannot move; hiding restores all three. OnUpdate forwards frame updates to the current child
 * panel.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class PlayerInventoryInteractionPanel : UiBasePlayerPanelView
    {
        public UiGameTimeWidget GameTimeWidget;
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

        private UiBasePanelView _childPanel;

        protected override void OnInitialize()
        {
            // Player is assigned first because the bag panel and the show and hide handlers all
            // read it.
            Player = GameManager.DataManager.MainGameLogic.LevelManager.Player;

            LifeStatsView.Initialize();
            GameTimeWidget.Initialize();
            BagInventorySlotsPanel.Initialize(null);
            BagInventorySlotsPanel.SetInventory(Player.InventoryController.PlayerInventory.BagInventory);

            MoneyAmountWidget.Initialize();
            ActionsWithItemsWidget.Initialize();
            PlayerInventoryRightButtonBlockWidget.Initialize();

            if (CloseButton != null)
            {
                UIEventListener.Get(CloseButton).onClick += CloseClicked;
            }

            // The panel starts out hidden after setup.
            Hide();
        }

        protected override void OnShow()
        {
            Player.PlayerUiController.GameScreenView.SetScreenModeIfItsNotEqualsCurrent("HUD_Inventory");
            // Locking stores the selected quick slot and clears the selection while the inventory
            // is open.
            Player.PlayerUiController.GameScreenView.QuickSlotsPanel.LockSelectedItem(true);
            Player.PlayerMovementController.Locked = true;

            BagInventorySlotsPanel.Refresh();
            // Passing null clears the item-action widget, which hides its buttons until a slot is
            // picked.
            ActionsWithItemsWidget.SetInventorySlot(null);
        }

        protected override void OnHide()
        {
            Player.PlayerUiController.GameScreenView.SwitchToPreviousScreenMode();
            // Unlocking selects again the quick slot that was stored when the screen was shown.
            Player.PlayerUiController.GameScreenView.QuickSlotsPanel.LockSelectedItem(false);
            Player.PlayerEquipmentController.UpdateItem();
            Player.PlayerMovementController.Locked = false;
        }

        public override void OnUpdate(float deltaTime)
        {
            if (_childPanel != null)
            {
                _childPanel.OnUpdate(deltaTime);
            }
        }

        public UiBasePanelView ShowWithParams(Dictionary<string, object> panelParams)
        {
            // ShowParams must be set before InstantiateCustomPanel, which reads it.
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
                // Any existing child panel is closed before a new one is created, so only one is
                // active at a time.
                _childPanel.Close();
            }

            // The "custom_panel" entry holds the name of the reference to instantiate as a string.
            // Without that key, no new child panel is added.
            if (ShowParams != null && ShowParams.ContainsKey("custom_panel"))
            {
                AddChildPanel(ShowParams["custom_panel"] as string, ShowParams);
                ResizeCustomPanelByPlacerSize();
            }
        }

        private void AddChildPanel(string panelName, Dictionary<string, object> paramDict)
        {
            var panelView = AssetResourcesManager.AddChildFromReference(RootForChildPanels.gameObject, panelName);
            _childPanel = panelView.GetComponent<UiBasePanelView>();
            _childPanel.Initialize(paramDict);

            // If "custom_view_data" is present, it supplies the header icon and title. Otherwise
            // the model entry "default_view" does.
            if (paramDict.ContainsKey("custom_view_data"))
            {
                var data = paramDict["custom_view_data"] as PlayerCustomPanelDataModel;
                ChildPanelIcon.spriteName = data.Icon;
                // The localized title is shown in upper case.
                ChildPanelTitle.text = Localization.Get(data.LocalizedTitle).ToUpper();
            }
            else
            {
                var defaultCustomView = ModelsManager.ModelsData.CustomPanelViews["default_view"];
                ChildPanelIcon.spriteName = defaultCustomView.Icon;
                ChildPanelTitle.text = Localization.Get(defaultCustomView.LocalizedTitle).ToUpper();
            }

            if (paramDict.ContainsKey("panel_buttons_state"))
            {
                // The "panel_buttons_state" value is cast directly to the enum, so it must be
                // stored as that enum type. When the key is absent, the state is Empty.
                PlayerInventoryRightButtonBlockWidget.SetCurrentState(
                (PlayerInventoryRightButtonBlockState)paramDict["panel_buttons_state"]);
            }
            else
            {
                PlayerInventoryRightButtonBlockWidget.SetCurrentState(PlayerInventoryRightButtonBlockState.Empty);
            }
        }

        private void ResizeCustomPanelByPlacerSize()
        {
            var widget = _childPanel.GetComponent<UIWidget>();
            if (widget != null)
            {
                // The rect is centered on the placeholder and matches its size. For example, a
                // root of 800 by 600 gives a rect that starts at (-400, -300) with size 800 by
                // 600.
                widget.SetRect(-RootForChildPanels.localSize.x * 0.5f, -RootForChildPanels.localSize.y * 0.5f,
                    RootForChildPanels.localSize.x, RootForChildPanels.localSize.y);
            }
        }

        private void CloseClicked(GameObject go)
        {
            Hide();
        }
    }
}
