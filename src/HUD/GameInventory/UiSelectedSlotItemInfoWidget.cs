/*
 * Widget that describes the item in a chosen inventory slot and offers one action button: use for
 * consumables, or equip for selectable items that fit the quick slots. SetInventorySlot stores the
 * slot and whether it belongs to the quick-slots panel. UpdateSelectedItem then fills the icon,
 * the name and the type, or disables the widget when the slot is empty. After an action, the
 * affected inventories are flagged for refresh and the widget redraws.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory {
	public class UiSelectedSlotItemInfoWidget : UiBaseWidget {
		public UISprite ItemIcon;
		public UILabel ItemNameLabel;
		public UILabel ItemDescriptionLabel;

		public GameObject UseOrEquipButton;
		public UILabel UseOrEquipButtonLabel;

		private InventorySlot _currentInventorySlot;
		private Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerViewController _playerViewController;

		private bool _isQuickslotsPanel;

		protected override void OnInitialize() {
			_playerViewController = GameManager.LevelManager.Player;
			UIEventListener.Get(UseOrEquipButton).onClick += UseOrEquipButtonClicked;
			Disable();
		}

		public void SetInventorySlot(InventorySlot inventorySlot, bool isQuickslotsPanel = false) {
			_currentInventorySlot = inventorySlot;
			_isQuickslotsPanel = isQuickslotsPanel;
			UpdateSelectedItem();
		}

		public void UpdateSelectedItem() {
			var itemHolder = _currentInventorySlot != null ? _currentInventorySlot.PlacedItem : null;
			// A null slot, a null item or a zero amount all count as empty and disable the widget.
			if (itemHolder != null && itemHolder.Item != null && itemHolder.Amount > 0) {
				ItemIcon.spriteName = itemHolder.Item.Icon;
				GameHelper.SetSpriteSizeByHeight(ItemIcon, 92, 92);
				ItemNameLabel.text = Localization.Get(itemHolder.Item.LocalizedName);
				ItemDescriptionLabel.text = Localization.Get(itemHolder.Item.LocalizedType);
				string equipLabelText = string.Empty;
				// Consumables take priority. Equip is offered only outside the quick-slots panel
				// and only when the quick slots can accept one of the item.
				if (itemHolder.Item.IsConsumable) {
					equipLabelText = "ui-button_use";
				} else if (itemHolder.Item.IsSelectable && !_isQuickslotsPanel && CanAddToQuickSlot()) {
					equipLabelText = "ui-button_equip";
				}
				UpdateUseOrEquipButton(equipLabelText);
				Enable();
			} else {
				Disable();
			}
		}

		public InventorySlot GetCurrentInventorySlot() {
			return _currentInventorySlot;
		}

		private void UpdateUseOrEquipButton(string labelText = "") {
			// An empty label hides the button, so items that are neither usable nor equippable
			// show no action.
			if (labelText != string.Empty) {
				UseOrEquipButton.SetActive(true);
				UseOrEquipButtonLabel.text = Localization.Get(labelText);
			} else {
				UseOrEquipButton.SetActive(false);
			}
		}

		private void UseOrEquipButtonClicked(GameObject go) {
			if (_currentInventorySlot != null && _playerViewController != null) {
				var ih = _currentInventorySlot.PlacedItem;
				if (ih.Item.IsConsumable) {
					var inventory = _currentInventorySlot.BaseInventory;
					_playerViewController.PlayerEquipmentController.UseConsumableItem(ih);
					RefreshAllInventory(inventory);
				} else if (ih.Item.IsSelectable && _playerViewController.InventoryController.PlayerInventory.QuickSlots.Add(_currentInventorySlot.PlacedItem)) {
					var inventory = _currentInventorySlot.BaseInventory;
					_currentInventorySlot.PlacedItem = null;
					RefreshAllInventory(inventory);
				}
			}
		}

		private bool CanAddToQuickSlot() {
			return _currentInventorySlot != null && _currentInventorySlot.PlacedItem != null && _playerViewController != null && _playerViewController.InventoryController.PlayerInventory.QuickSlots.CanBeAddedItem(_currentInventorySlot.PlacedItem.Item, 1);
		}

		private void RefreshAllInventory(Inventory fromInventory) {
			// Both the quick slots and the source inventory are flagged so their views rebuild.
			// The widget then re-reads the slot and disables itself if the slot is now empty.
			_playerViewController.InventoryController.PlayerInventory.QuickSlots.ChangedAndNeedsRefresh = true;
			fromInventory.ChangedAndNeedsRefresh = true;
			UpdateSelectedItem();
		}
	}
}
