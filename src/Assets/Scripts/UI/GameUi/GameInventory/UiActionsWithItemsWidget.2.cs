/*
 * Widget with Use/Equip and Drop buttons for the item in one selected inventory slot.
 * SetInventorySlot stores the slot and a quick-slot flag, and UpdateSelectedItem decides whether
 * the widget is shown and what the use button says. Consumables get "use". Selectable items get
 * "equip" only when they are outside the quick-slot panel and the quick slots can accept them.
 * Each button handler acts through the player's equipment or inventory and then runs
 * UpdateSelectedItem again, so the widget reflects the slot's new contents.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.GameUi.GameWidgets;
using Assets.Scripts.UI.GameUi.HUD;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class UiActionsWithItemsWidget : UiBaseWidget
    {
        [SerializeField] private ButtonIconLabelController _dropButton;
        [SerializeField] private ButtonIconLabelController _useButton;

        private ItemHolderSlot _currentItemHolderSlot;
        private Controllers.Characters.PlayerControllers.PlayerViewController _playerViewController;
        /// <summary>
        /// When this is true, the selected slot is in the quick-slot panel and the equip option is
        /// not offered.
        /// </summary>
        private bool _isQuickslotsPanel = false;

        protected override void OnInitialize()
        {
            _playerViewController = GameManager.DataManager.MainGameLogic.LevelManager.Player;

            UIEventListener.Get(_useButton.gameObject).onClick += UseOrEquipButtonClicked;
            UIEventListener.Get(_dropButton.gameObject).onClick += DropButtonClicked;

            // The widget stays hidden until a slot with an item is selected.
            Disable(false);
        }

        public void SetInventorySlot(ItemHolderSlot itemHolderSlot, bool isQuickslotsPanel = false)
        {
            _currentItemHolderSlot = itemHolderSlot;
            _isQuickslotsPanel = isQuickslotsPanel;
            UpdateSelectedItem();
        }

        public void UpdateSelectedItem()
        {
            // A null slot is treated the same as an empty one.
            var placedItem = _currentItemHolderSlot != null ? _currentItemHolderSlot.PlacedItem : ItemHolder.ItemHolderNull;
            // The widget is shown only for a real holder with a real item and an amount above 0.
            // Otherwise it is disabled.
            if (placedItem != ItemHolder.ItemHolderNull && placedItem.Item != ItemBase.ItemBaseNull && placedItem.Amount > 0)
            {
                var labelText = string.Empty;

                // Consumable is checked before selectable. If neither label applies, labelText
                // stays empty and the use button is hidden, while the widget and its drop button
                // are still shown.
                if (placedItem.Item.ConsumableProperties.Initialized)
                {
                    labelText = "ui-button_use";
                }
                else if (placedItem.Item.BaseProperties.IsSelectable && !_isQuickslotsPanel && CanAddToQuickSlot())
                {
                    labelText = "ui-button_equip";
                }

                UpdateUseOrEquipButton(labelText);

                Enable();
            }
            else
            {
                Disable(false);
            }
        }

        public ItemHolderSlot GetCurrentInventorySlot()
        {
            return _currentItemHolderSlot;
        }

        private void UpdateUseOrEquipButton(string labelText = "")
        {
            // An empty label hides the use button instead of showing it with no text.
            if (labelText != string.Empty)
            {
                _useButton.gameObject.SetActive(true);
                _useButton.Label.text = Localization.Get(labelText);
            }
            else
            {
                _useButton.gameObject.SetActive(false);
            }
        }

        private void UseOrEquipButtonClicked(GameObject go)
        {
            if (_currentItemHolderSlot != null && _playerViewController != null)
            {
                var placedItem = _currentItemHolderSlot.PlacedItem;
                if (placedItem.Item.ConsumableProperties.Initialized)
                {
                    _playerViewController.PlayerEquipmentController.UseConsumableItem(placedItem);
                    // The slot is notified after the item is used, so views bound to it redraw
                    // with the new amount.
                    _currentItemHolderSlot.NotifyOnChange();
                }
                else if (placedItem.Item.BaseProperties.IsSelectable)
                {
                    // Equipping only moves the item when the slot is an InventorySlot and a quick
                    // slot is free. The item is then swapped or stacked into the first free quick
                    // slot.
                    if (_currentItemHolderSlot is InventorySlot && _playerViewController.InventoryController.PlayerInventory
                        .QuickSlots.GetFreeSlotsAmount() > 0)
                    {
                        InventoryController.SwapOrStackSlots(_currentItemHolderSlot as InventorySlot, _playerViewController.InventoryController.PlayerInventory.QuickSlots.GetFirstFreeSlot());
                    }
                }

                UpdateSelectedItem();
            }
        }

        private void DropButtonClicked(GameObject go)
        {
            if (_currentItemHolderSlot != null && _playerViewController != null)
            {
                var placedItem = _currentItemHolderSlot.PlacedItem;
                // The slot's whole holder is dropped, and then the slot is emptied.
                _playerViewController.InventoryController.PlayerInventory.DropItemToTheGround(placedItem);
                _currentItemHolderSlot.SetItem(ItemHolder.ItemHolderNull, true);
                UpdateSelectedItem();
            }
        }

        private bool CanAddToQuickSlot()
        {
            return _currentItemHolderSlot != null
                   && _playerViewController != null
                   && _playerViewController.InventoryController.PlayerInventory.QuickSlots.CanBeAddedItem(_currentItemHolderSlot.PlacedItem.Item, 1);
        }
    }
}
