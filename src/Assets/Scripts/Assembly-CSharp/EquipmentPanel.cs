/*
 * Shows the player's four equipment slots by binding indexes 0 to 3 of the equipment inventory to
 * the hat, vest, pants and boots views, each tagged with a wear point. It redraws all four views
 * whenever the inventory raises OnChange, and it detaches that handler on destroy.
 */
using Controllers.InventoryData;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
	public class EquipmentPanel : UiBasePanelView
	{
		public EquipmentSlotViewController HatSlotView;

		public EquipmentSlotViewController VestSlotView;

		public EquipmentSlotViewController PantsSlotView;

		public EquipmentSlotViewController BootsSlotView;

		private Inventory _equipmentInventory;

		protected override void OnInitialize()
		{
			InitializeAfterPlayerVC();
		}

		private void InitializeAfterPlayerVC()
		{
			// Reads the player through global game state, so this panel must initialize only after
			// the player controller and its inventory exist.
			Controllers.Map.GlobalPlayerController playerController = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController;
			_equipmentInventory = playerController.InventoryController.PlayerInventory.EquipmentInventory;
			HatSlotView.Initialize();
			// The slot order is fixed: 0 is head, 1 body, 2 legs, 3 feet, and each view accepts
			// items only for the WearPoint assigned here.
			HatSlotView.SetInventorySlot(_equipmentInventory.GetInventorySlotAtIndex(0));
			HatSlotView.WearPoint = Models.Items.WearPoint.Head;
			HatSlotView.UpdateView();
			VestSlotView.Initialize();
			VestSlotView.SetInventorySlot(_equipmentInventory.GetInventorySlotAtIndex(1));
			VestSlotView.WearPoint = Models.Items.WearPoint.Body;
			VestSlotView.UpdateView();
			PantsSlotView.Initialize();
			PantsSlotView.SetInventorySlot(_equipmentInventory.GetInventorySlotAtIndex(2));
			PantsSlotView.WearPoint = Models.Items.WearPoint.Legs;
			PantsSlotView.UpdateView();
			BootsSlotView.Initialize();
			BootsSlotView.SetInventorySlot(_equipmentInventory.GetInventorySlotAtIndex(3));
			BootsSlotView.WearPoint = Models.Items.WearPoint.Feet;
			BootsSlotView.UpdateView();
			// Subscribing only after all four views are bound means a change event never reaches
			// an unbound view.
			_equipmentInventory.OnChange += OnInventoryChanged;
		}

		public void UpdateEquipmentView()
		{
			HatSlotView.UpdateView();
			VestSlotView.UpdateView();
			PantsSlotView.UpdateView();
			BootsSlotView.UpdateView();
		}

		private void OnInventoryChanged()
		{
			UpdateEquipmentView();
		}

		private void CraftModeClicked(GameObject go)
		{
		}

		private void OnDestroy()
		{
			// Detaching the handler stops the inventory from calling into this destroyed panel.
			if (_equipmentInventory != null && _equipmentInventory.OnChange != null)
			{
				_equipmentInventory.OnChange -= OnInventoryChanged;
			}
		}
	}
}
