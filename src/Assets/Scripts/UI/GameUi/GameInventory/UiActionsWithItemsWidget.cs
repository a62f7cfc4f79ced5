/*
 * Shows a Use/Equip button and a Drop button for one selected item slot, and carries out those
 * actions on the player's inventory. SetInventorySlot stores the slot and whether it belongs to
 * the quickslots panel. UpdateSelectedItem then decides whether the widget is visible and which
 * label, if any, the first button gets. Both click handlers act on the stored slot through the
 * level's player controller. Each then calls UpdateSelectedItem again, so the widget follows the
 * slot's new contents and hides once the slot is empty.
 */
using Controllers;
using Controllers.InventoryData;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Controllers.World.Base;
using Models.Items;
using UI.GameUi.GameWidgets;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    public class UiActionsWithItemsWidget : GameUi.HUD.UiBaseWidget
    {
        [SerializeField]
        private ButtonIconLabelController _dropButton;
        [SerializeField]
        private ButtonIconLabelController _useButton;

        /// <summary>
        /// Slot the buttons act on. Null means nothing is selected, and the widget stays disabled.
        /// </summary>
        private ItemHolderSlot _currentItemHolderSlot;
        private PlayerViewController _playerViewController;
        /// <summary>
        /// True when the slot comes from the quickslots panel, which suppresses the equip label.
        /// </summary>
        private bool _isQuickslotsPanel;

        protected override void OnInitialize()
        {
            // Read once here. The click handlers and CanAddToQuickSlot skip their work while this
            // is null.
            _playerViewController = GameManager.DataManager.MainGameLogic.LevelManager.Player;

            UIEventListener.Get(_useButton.gameObject).onClick += UseOrEquipButtonClicked;
            UIEventListener.Get(_dropButton.gameObject).onClick += DropButtonClicked;

            // Starts hidden until a slot holding at least one item is set.
            Disable();
        }

        #region public
        public void SetInventorySlot(ItemHolderSlot itemHolderSlot, bool isQuickslotsPanel = false)
        {
            _currentItemHolderSlot = itemHolderSlot;
            _isQuickslotsPanel = isQuickslotsPanel;
            UpdateSelectedItem();
        }

        public void UpdateSelectedItem()
        {
            // A null slot is treated the same as a slot holding ItemHolderNull.
            ItemHolder currentItemHolder = _currentItemHolderSlot != null ? _currentItemHolderSlot.PlacedItem :  ItemHolder.ItemHolderNull;
            
            // Shown only for a real item with Amount above zero, so a stack reduced to 0 hides the
            // widget.
            if (currentItemHolder != ItemHolder.ItemHolderNull &&  currentItemHolder.Item != ItemBase.ItemBaseNull && currentItemHolder.Amount > 0)
            {
                string buttonText = string.Empty;
                // Consumables take priority: an item with initialized consumable properties gets
                // the use label even if it is also selectable.
                if (currentItemHolder.Item.ConsumableProperties.Initialized)
                {
                    buttonText = "ui-button_use";
                }
                else if (currentItemHolder.Item.BaseProperties.IsSelectable &&
                         !_isQuickslotsPanel &&
                         CanAddToQuickSlot())
                {
                    // Equip is offered only for a selectable item seen outside the quickslots
                    // panel, and only when the quickslots can take one unit of it. Otherwise the
                    // label stays empty and the button is hidden.
                    buttonText = "ui-button_equip";
                }
                
                UpdateUseOrEquipButton(buttonText);
                
                Enable();
            }
            else
            {
                Disable();
            }
        }

        public ItemHolderSlot GetCurrentInventorySlot()
        {
            return _currentItemHolderSlot;
        }
        #endregion

        #region private

        private void UpdateUseOrEquipButton(string labelText = "")
        {
            // An empty key hides the button, leaving Drop as the only action shown.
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
                ItemHolder itemHolder = _currentItemHolderSlot.PlacedItem;

                // Uses the same order of tests as UpdateSelectedItem, so the button does what its
                // label says.
                if (itemHolder.Item.ConsumableProperties.Initialized)
                {
                    _playerViewController.PlayerEquipmentController.UseConsumableItem(itemHolder);
                    // Tells the slot's listeners that the stack changed after the consumable was
                    // used.
                    _currentItemHolderSlot.NotifyOnChange();
                }
                else if (itemHolder.Item.BaseProperties.IsSelectable &&  _currentItemHolderSlot is InventorySlot)
                {
                    // Equip moves the stack from this inventory slot into the first free
                    // quickslot. With no free quickslot, nothing happens.
                    if (_playerViewController.GlobalPlayer.InventoryController.PlayerInventory.QuickSlots.GetFreeSlotsAmount() > 0)
                    {
                        InventoryController.SwapOrStackSlots(_currentItemHolderSlot as InventorySlot, _playerViewController.GlobalPlayer.InventoryController.PlayerInventory.QuickSlots.GetFirstFreeSlot());
                    }
                }
                
                // Re-evaluates the slot, which may now be empty after the swap or the last use,
                // and hides the widget in that case.
                UpdateSelectedItem();
            }
        }

        private void DropButtonClicked(GameObject go)
        {
            if (_currentItemHolderSlot != null && _playerViewController != null)
            {
                ItemHolder itemHolder = _currentItemHolderSlot.PlacedItem;
                // The whole stack is dropped, then the slot is emptied. The refresh below then
                // hides the widget.
                _playerViewController.GlobalPlayer.InventoryController.PlayerInventory.DropItemToTheGround(itemHolder);
                _currentItemHolderSlot.SetItem(ItemHolder.ItemHolderNull);
                UpdateSelectedItem();
            }
        }

        private bool CanAddToQuickSlot()
        {
            // Asks the quickslots whether exactly one unit of the item fits. Returns false when
            // either the slot or the player controller is missing.
            return _currentItemHolderSlot != null && _playerViewController != null &&
                   _playerViewController.GlobalPlayer.InventoryController.PlayerInventory.QuickSlots
                       .CanBeAddedItem(_currentItemHolderSlot.PlacedItem.Item, 1);
        }
        #endregion
    }
}
