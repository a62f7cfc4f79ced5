/*
 * Quick bar of five slots backed by the player inventory's quick-slot inventory. SetInventory
 * rebuilds the slot views and subscribes to inventory changes. Clicks from the views reach
 * OnSlotClicked, which only moves the selection while locked and otherwise uses the item through
 * the player. LockSelectedItem saves the selected slot and clears the highlight on lock, then
 * restores that slot on unlock. SelectSlot keeps ActiveSlotView and each view's Selected flag in
 * step.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.InventoryData;
using Controllers.World.Base;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    public class QuickslotsPanel : UiBasePanelView
    {
        public UIGrid QuickSlotsGrid;

        private PlayerInventory _playerInventory;

        /// <summary>
        /// The slot whose item is current; null means none. Slot views also clear it directly after
        /// a drop.
        /// </summary>
        public QuickSlotViewController ActiveSlotView { get; set; }

        /// <summary>
        /// Number of views created. View i shows quick-slot inventory index i.
        /// </summary>
        private const int QUICKSLOTS_AMOUNT = 5;

        private bool _lockSelectedItem;

        /// <summary>
        /// The selection saved when the lock starts and restored when it ends.
        /// </summary>
        private QuickSlotViewController _lastSelectedSlot;
        
        public List<QuickSlotViewController> QuickSlots = new List<QuickSlotViewController>();

        private void OnEnable()
        {
            if (QuickSlotsGrid != null)
            {
                QuickSlotsGrid.Reposition();
            }
        }

        public void SetInventory(PlayerInventory playerInventory)
        {
            _playerInventory = playerInventory;
            // Destroys views from an earlier call so that repeated calls do not stack extra slots.
            foreach (QuickSlotViewController quickSlot in QuickSlots)
            {
                if (quickSlot != null && quickSlot.gameObject != null)
                {
                    Destroy(quickSlot.gameObject);
                }
            }
            QuickSlots.Clear();
            for (int i = 0; i < QUICKSLOTS_AMOUNT; i++)
            {
                GameObject go = AssetResourcesManager.AddChildFromReference(QuickSlotsGrid.gameObject, "QuickSlot");
                QuickSlotViewController quickslotsViewController = go.GetComponent<QuickSlotViewController>();
                QuickSlots.Add(quickslotsViewController);
                quickslotsViewController.ParentPanel = this;
                quickslotsViewController.Initialize();
                quickslotsViewController.SetInventorySlot(_playerInventory.QuickSlots.GetInventorySlotAtIndex(i));
                quickslotsViewController.UpdateView();
            }
            QuickSlotsGrid.Reposition();
            // All slots redraw whenever the quick-slot inventory changes.
            _playerInventory.QuickSlots.OnChange += OnInventoryChanged;
        }

        public bool HasActiveItem()
        {
            // A selected slot whose holder has become empty does not count as an active item.
            return ActiveSlotView != null && !(ActiveSlotView.ItemHolder == ItemHolder.ItemHolderNull);
        }

        public void LockSelectedItem(bool locked)
        {
            _lockSelectedItem = locked;
            if (_lockSelectedItem)
            {
                // For example, with slot 2 selected, locking saves slot 2 and clears the
                // highlight, and unlocking selects slot 2 again, replacing any selection made
                // while locked.
                _lastSelectedSlot = GetSelectedSlot();
                SelectSlot();
            }
            else
            {
                SelectSlot(_lastSelectedSlot);
            }
        }

        public bool IsSelectionLocked()
        {
            return _lockSelectedItem;
        }
        
        public void Refresh()
        {
            foreach (QuickSlotViewController quickSlot in QuickSlots)
            {
                quickSlot.UpdateView();
            }
        }
        
        public void OnSlotClicked(QuickSlotViewController controller)
        {
            // While locked, a click only selects the slot, or clears the selection for an empty
            // slot, and nothing is used.
            if (_lockSelectedItem)
            {
                SelectSlot(controller.ItemHolder == ItemHolder.ItemHolderNull ? null : controller);
                
                controller.UpdateView();

                return;
            }
            
            if (controller.ItemHolder == ItemHolder.ItemHolderNull)
            {
                SelectSlot();
                GameManager.DataManager.MainGameLogic.LevelManager.Player.UseItem(ItemHolder.ItemHolderNull);
            }
            else
            {
                // Usable items and items of category None are used without becoming the selection.
                // Any other category is selected first and then used.
                if (controller.ItemHolder.Item.BaseProperties.ItemCategory != Models.Items.ItemCategory.Usable &&
                    controller.ItemHolder.Item.BaseProperties.ItemCategory != Models.Items.ItemCategory.None)
                {
                    SelectSlot(controller);
                }
                GameManager.DataManager.MainGameLogic.LevelManager.Player.UseItem(controller.ItemHolder);
                if (controller.ItemHolder.Amount == 0)
                {
                    // After use, an emptied holder is swapped for the null holder so the slot
                    // shows as empty.
                    controller.ItemHolder = ItemHolder.ItemHolderNull;
                }
                
            }
            
            
            controller.UpdateView();
        }

        public void SelectSlot(QuickSlotViewController selectedSlotView = null)
        {
            ActiveSlotView = selectedSlotView;

            foreach (QuickSlotViewController quickSlot in QuickSlots)
            {
                // Passing null deselects every slot.
                quickSlot.Selected = quickSlot == selectedSlotView;
                quickSlot.UpdateView();
            }
        }
        
        private void OnInventoryChanged()
        {
            Refresh();
        }

        private void OnDestroy()
        {
            // The unsubscribe is skipped when OnChange has no handlers.
            if (_playerInventory != null && _playerInventory.QuickSlots.OnChange != null)
            {
                _playerInventory.QuickSlots.OnChange -= OnInventoryChanged;
            }
        }

        private QuickSlotViewController GetSelectedSlot()
        {
            // Returns the first slot flagged Selected, or null.
            foreach (QuickSlotViewController quickSlot in QuickSlots)
            {
                if (quickSlot.Selected)
                {
                    return quickSlot;
                }
            }

            return null;
        }
    }
}
