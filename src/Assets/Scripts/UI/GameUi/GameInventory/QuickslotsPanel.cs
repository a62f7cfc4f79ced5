/*
 * Manages the five quick-slot views bound to the player's quick-slot inventory and tracks which
 * one is active. SetInventory rebuilds the views and subscribes to inventory changes, which redraw
 * all slots. The selection can be locked: locking stores the selected slot and clears the
 * selection, and unlocking selects that slot again. While locked, clicks only select a slot; while
 * unlocked, clicks also use the slot's item through the player.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Base;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class QuickslotsPanel : UiBaseControllers.UiBasePanelView
    {
        public UIGrid QuickSlotsGrid;

        public List<QuickSlotViewController> QuickSlots = new List<QuickSlotViewController>();
        /// <summary>
        /// The quick-slot inventory must have at least five slots, indices 0 to 4, for SetInventory
        /// to bind every view.
        /// </summary>
        private const int QUICKSLOTS_AMOUNT = 5;

        private PlayerInventory _playerInventory;
        private bool _lockSelectedItem;
        private QuickSlotViewController _lastSelectedSlot;

        public QuickSlotViewController ActiveSlotView { get; set; }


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

            // Views from an earlier call are destroyed before the new five are created.
            foreach (var slot in QuickSlots)
            {
                if (slot != null && slot.gameObject != null)
                {
                    Destroy(slot.gameObject);
                }
            }

            QuickSlots.Clear();

            for (int i = 0; i < QUICKSLOTS_AMOUNT; i++)
            {
                var slotViewObject = AssetResourcesManager.AddChildFromReference(QuickSlotsGrid.gameObject, "QuickSlot");
                var slotView = slotViewObject.GetComponent<QuickSlotViewController>();
                QuickSlots.Add(slotView);

                // ParentPanel is set before UpdateView because the slot's UpdateView reads the
                // panel's active slot.
                slotView.ParentPanel = this;
                slotView.Initialize();
                slotView.SetInventorySlot(_playerInventory.QuickSlots.GetInventorySlotAtIndex(i));
                slotView.UpdateView();
            }

            QuickSlotsGrid.Reposition();

            _playerInventory.QuickSlots.OnChange += OnInventoryChanged;
        }

        public bool HasActiveItem()
        {
            // An active slot that holds only the null holder does not count as having an item.
            return ActiveSlotView != null && ActiveSlotView.ItemHolder != ItemHolder.ItemHolderNull;
        }

        public void LockSelectedItem(bool locked)
        {
            _lockSelectedItem = locked;

            if (_lockSelectedItem)
            {
                // The slot stored here is the one SelectSlot marked as Selected, and it is
                // restored when the lock is released.
                _lastSelectedSlot = GetSelectedSlot();
                SelectSlot(null);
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
            foreach (var slot in QuickSlots)
            {
                slot.UpdateView();
            }
        }

        public void OnSlotClicked(QuickSlotViewController controller)
        {
            if (_lockSelectedItem)
            {
                // While locked, clicking a non-empty slot selects it and clicking an empty slot
                // clears the selection; no item is used.
                SelectSlot(controller.ItemHolder == ItemHolder.ItemHolderNull ? null : controller);
            }
            else
            {
                if (controller.ItemHolder == ItemHolder.ItemHolderNull)
                {
                    // Clicking an empty slot clears the selection and asks the player to use the
                    // null holder.
                    SelectSlot();
                    GameManager.DataManager.MainGameLogic.LevelManager.Player.UseItem(ItemHolder.ItemHolderNull);
                }
                else
                {
                    // Only items whose category is neither Usable nor the enum's default value
                    // stay selected. A Usable item is used without becoming the active slot.
                    if (controller.ItemHolder.Item.BaseProperties.ItemCategory != Models.Items.ItemCategory.Usable &&
                        controller.ItemHolder.Item.BaseProperties.ItemCategory != default(Models.Items.ItemCategory))
                    {
                        SelectSlot(controller);
                    }

                    GameManager.DataManager.MainGameLogic.LevelManager.Player.UseItem(controller.ItemHolder);

                    // If using the item brought its amount to 0, the view drops the holder and
                    // shows the slot as empty.
                    if (controller.ItemHolder.Amount == 0)
                    {
                        controller.ItemHolder = ItemHolder.ItemHolderNull;
                    }
                }
            }

            controller.UpdateView();
        }

        public void SelectSlot(QuickSlotViewController selectedSlotView = null)
        {
            ActiveSlotView = selectedSlotView;
            foreach (var slot in QuickSlots)
            {
                // Only the given slot ends up Selected; passing null deselects every slot.
                slot.Selected = slot == selectedSlotView;
                slot.UpdateView();
            }
        }

        private void OnInventoryChanged()
        {
            Refresh();
        }

        private void OnDestroy()
        {
            if (_playerInventory != null && _playerInventory.QuickSlots.OnChange != null)
            {
                _playerInventory.QuickSlots.OnChange -= OnInventoryChanged;
            }
        }

        private QuickSlotViewController GetSelectedSlot()
        {
            // This returns the first slot marked Selected, or null if none is.
            foreach (var slot in QuickSlots)
            {
                if (slot.Selected)
                {
                    return slot;
                }
            }

            return null;
        }
    }
}
