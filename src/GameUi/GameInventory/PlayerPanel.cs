/*
 * Player inventory panel that combines equipment, bag slots and a selected-item widget, plus an
 * optional child panel chosen by the show parameters. Showing the panel switches the HUD to
 * inventory mode, locks the quick-slot selection and player movement, and refreshes the slots.
 * Closing it reverses those steps and returns to the previous screen mode. ShowWithParams stores
 * the parameters, builds the child panel and then shows. OnUpdate forwards each frame's delta to
 * the equipment, bag and child panels.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.UI.GameUi.Electricity;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.Wiki;
using UnityEngine;
using Object = System.Object;

namespace Assets.Scripts.UI.GameUi.GameInventory {
	public class PlayerPanel : UiBasePanelView {
		public EquipmentPanel EquipmentPanel;
		public InventorySlotsPanel BagInventorySlotsPanel;

		public UiSelectedSlotItemInfoWidget SelectedItemInfoWidget;

		public GameObject CraftModeButton;
		public GameObject CloseButton;

		public UIWidget RootForChildPanels;

		private UiBasePanelView _childPanel;

		protected override void OnInitialize() {
			SelectedItemInfoWidget.Initialize(GameManager);
			if (CloseButton != null) {
				UIEventListener.Get(CloseButton).onClick += CloseClicked;
			}
			UIEventListener.Get(CraftModeButton).onClick += CraftModeClicked;
			EquipmentPanel.Init(GameManager);
			BagInventorySlotsPanel.Init(GameManager);
			BagInventorySlotsPanel.SetInventory(Player.InventoryController.PlayerInventory.BagInventory);
			// Hidden right after setup, so the panel stays invisible until it is shown.
			Hide();
		}

		protected override void OnShow() {
			Player.PlayerUiController.GameScreenView.SetScreenModeIfItsNotEqualsCurrent("HUD_Inventory");
			Player.PlayerUiController.GameScreenView.QuickSlotsPanel.LockSelectedItem(true);
			Player.PlayerMovementController.Locked = true;
			BagInventorySlotsPanel.Refresh();
			EquipmentPanel.UpdateEquipmentView();
			SelectedItemInfoWidget.SetInventorySlot(null);
		}

		public override void OnUpdate(float deltaTime) {
			base.OnUpdate(deltaTime);
			if (EquipmentPanel != null) {
				EquipmentPanel.OnUpdate(deltaTime);
			}
			if (BagInventorySlotsPanel != null) {
				BagInventorySlotsPanel.OnUpdate(deltaTime);
			}
			if (_childPanel != null) {
				_childPanel.OnUpdate(deltaTime);
			}
		}

		public UiBasePanelView ShowWithParams(Dictionary<string, System.Object> panelParams) {
			ShowParams = panelParams;
			InstantiateCustomPanel();
			Show();
			// Returns the child panel reference so callers can configure it further.
			return _childPanel;
		}

		private void InstantiateCustomPanel() {
			// Any previous child panel is closed before a new one is built.
			if (_childPanel != null) {
				_childPanel.Close();
			}
			if (ShowParams == null) {
				return;
			}
			// Keys are checked in this order and only the first match builds a panel; e.g.
			// parameters holding both "inventory_box_panel" and "fuel_tank_panel" get only the
			// inventory box.
			if (ShowParams.ContainsKey("item_convert_panel")) {
				string panelReference = ShowParams["item_convert_panel"] as string;
				// The converter panel's prefab reference comes from the parameter value, and the
				// "startable_object" entry supplies the converter.
				var panel = GameResourcesManager.AddChildFromReference(RootForChildPanels.gameObject, panelReference).GetComponent<ItemConvertPanel>();
				panel.Init(GameManager);
				panel.SetConverterObject(ShowParams["startable_object"] as Models.Interactive.Interfaces.IStartable);
				_childPanel = panel;
			} else if (ShowParams.ContainsKey("inventory_box_panel")) {
				string panelReference = "InventoryBoxPanel";
				var panel = GameResourcesManager.AddChildFromReference(RootForChildPanels.gameObject, panelReference).GetComponent<InventorySlotsPanel>();
				panel.Init(GameManager);
				panel.SetInventory(ShowParams["inventory_box_panel"] as Inventory);
				panel.Refresh();
				_childPanel = panel;
			} else if (ShowParams.ContainsKey("fuel_tank_panel")) {
				string panelReference = "FuelTankPanel";
				var panel = GameResourcesManager.AddChildFromReference(RootForChildPanels.gameObject, panelReference).GetComponent<FuelTankPanel>();
				panel.Init(GameManager);
				var fuelTank = ShowParams["model"] as Models.Interactive.Electricity.Base.FuelTankInteractive;
				// A missing or wrongly typed "model" entry leaves the fuel tank panel without a
				// data context.
				if (fuelTank != null) {
					panel.SetDataContext(fuelTank, fuelTank.ElectricityManager);
				}
				_childPanel = panel;
			}
			if (_childPanel != null) {
				var wgt = _childPanel.GetComponent<UIWidget>();
				if (wgt != null) {
					// Fits the child widget to the root's size, centred; e.g. a 400 by 300 root
					// gives a rect starting at (-200, -150) with size 400 by 300.
					wgt.SetRect(-RootForChildPanels.localSize.x * 0.5f, -RootForChildPanels.localSize.y * 0.5f, RootForChildPanels.localSize.x, RootForChildPanels.localSize.y);
				}
			}
		}

		private void CloseClicked(GameObject go) {
			Player.PlayerUiController.GameScreenView.QuickSlotsPanel.LockSelectedItem(false);
			Hide();
			Player.PlayerUiController.GameScreenView.SwitchToPreviousScreenMode();
			Player.PlayerEquipmentController.UpdateItem();
			Player.PlayerMovementController.Locked = false;
			Player.PlayerUiController.GameScreenView.QuickSlotsPanel.Refresh();
		}

		private void CraftModeClicked(GameObject go) {
			// Closing first restores the HUD mode, movement and quick slots, and only then does
			// the craft panel open.
			CloseClicked(null);
			Player.PlayerUiController.GameScreenView.CraftPanel.Show();
		}
	}
}
