/*
 * Displays one cell of an inventory and moves items into it by drag and drop. Init binds the cell
 * to an index in an inventory's Slots and to its panel, and Init must run before any other member.
 * Item reads and writes that array entry directly. Dragging works like the equipment slot, but the
 * draggable prefab comes from this cell's own panel. A drop from the same inventory merges
 * matching stackables or swaps. A drop from another inventory moves a single item and sends larger
 * stacks to the panel's MoveToInvPanel. Quick-slot items merge, swap or move in. Equipment items
 * move in only when this cell is empty.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.InventoryControllers
{
    public class InventorySlotController : MonoBehaviour
    {
        public UILabel ItemNameLabel;
        public UILabel ItemAmountLabel;
        public UISprite ItemIcon;


        private GameManager _gameManager;
        private InventoryPanel _panel;
        private GameObject _dragObject;
        /// <summary>
        /// Icon height at Init; UpdateView resizes every item icon to this height.
        /// </summary>
        private int _startImageHeight;

        /// <summary>
        /// Inventory slot Item
        /// </summary>
        public ItemHolder Item
        {
            // Reads through to the inventory's Slots array, so setting Item changes the shared
            // inventory directly.
            get
            {
                return Inventory.Slots[InventorySlotId];
            }
            set
            {
                Inventory.Slots[InventorySlotId] = value;
            }
        }

        /// <summary>
        /// slot id in inventory list
        /// </summary>
        public int InventorySlotId { get; private set; }

        /// <summary>
        /// Inventory
        /// </summary>
        public InventoryBase Inventory { get; private set; }

        /// <summary>
        /// inventorySlotId must be a valid index into inventory.Slots, because Item indexes that
        /// array without checking.
        /// </summary>
        public void Init(GameManager gameManager, InventoryBase inventory, InventoryPanel panel, int inventorySlotId)
        {
            _gameManager = gameManager;
            InventorySlotId = inventorySlotId;
            Inventory = inventory;
            _panel = panel;
            _startImageHeight = ItemIcon.height;
        }

        public void UpdateView()
        {
            if (Item != null)
            {
                ItemIcon.enabled = true;
                ItemIcon.spriteName = Item.Item.IconSprite;
                ItemNameLabel.text = Localization.Get(Item.Item.LocalizedName);
                ItemAmountLabel.text = Item.Amount.ToString();
                GameHelper.SetSpriteSizeByHeight(ItemIcon, _startImageHeight);
            }
            else
            {
                ItemIcon.enabled = false;
                ItemNameLabel.text = string.Empty;
                ItemAmountLabel.text = string.Empty;
            }
        }

        private void InstantiateDragObject()
        {
            // The draggable copy is parented to this cell at its origin and unit scale, so it
            // starts over the cell.
            _dragObject = Instantiate(_panel.DraggableItemPrefab) as GameObject;
            _dragObject.transform.parent = transform;
            _dragObject.transform.localPosition = Vector3.zero;
            _dragObject.transform.localScale = Vector3.one;

            var draggableItemController = _dragObject.GetComponent<InventoryDraggableItem>();
            draggableItemController.Init(Item);
        }

        private void OnDragStart()
        {
            if (Item == null)
            {
                return;
            }
            InstantiateDragObject();
        }

        private void OnDrag(Vector2 delta)
        {
            if (Item == null)
            {
                return;
            }
            // Reached only when OnDragStart has made the copy. The delta is scaled into UI units,
            // so a delta of (6, 2) with an adjustment of 1.5 moves the copy by (9, 3).
            var pos = _dragObject.transform.localPosition;
            float pixelSize = _gameManager.DisplayManager.UIRoot.pixelSizeAdjustment;
            pos.x += delta.x*pixelSize;
            pos.y += delta.y*pixelSize;
            _dragObject.transform.localPosition = pos;
        }

        private void OnDragEnd()
        {
            // A drag from an empty cell created no copy.
            if (_dragObject == null)
            {
                return;
            }
            Destroy(_dragObject);
        }

        private void OnDrop(GameObject go)
        {
            // inventory item
            var inventoryItemController = go.GetComponent<InventorySlotController>();
            if (inventoryItemController != null && inventoryItemController.Item != null)
            {
                // Reference comparison: both cells show the same inventory instance.
                if (inventoryItemController.Inventory == Inventory)
                {
                    // Merge needs both holders present with equal Name and both stackable; for
                    // example, 3 dropped onto 4 leaves 7 here and the source cell empty.
                    if (inventoryItemController.Item != null && Item != null && inventoryItemController.Item.Item.Name == Item.Item.Name &&
                            inventoryItemController.Item.Item.IsStackable && Item.Item.IsStackable)
                    {
                        Item.ChangeAmount(inventoryItemController.Item.Amount);
                        // Remove is given the holder before the slot is cleared, because Item
                        // reads through the slot and would already be null.
                        Inventory.Remove(inventoryItemController.Item);
                        inventoryItemController.Item = null;
                        UpdateView();
                        inventoryItemController.UpdateView();
                        return;
                    }
                    else
                    {
                        // Plain swap; if this cell is empty, the dragged item simply moves in and
                        // the source becomes empty.
                        var itemHolder = inventoryItemController.Item;
                        inventoryItemController.Item = Item;
                        Item = itemHolder;
                       
                        inventoryItemController.UpdateView();
                        UpdateView();
                        return;
                    }
                }
                else
                {
                    // another
                    if (inventoryItemController.Item != null)
                    {
                        // A single item crosses inventories directly; for a stack, nothing moves
                        // here and both controllers are passed to MoveToInvPanel.Show instead.
                        if (inventoryItemController.Item.Amount == 1)
                        {
                            if (inventoryItemController.Item != null && Item != null && inventoryItemController.Item.Item.Name == Item.Item.Name &&
                            inventoryItemController.Item.Item.IsStackable && Item.Item.IsStackable)
                            {
                                Item.ChangeAmount(inventoryItemController.Item.Amount);
                                // The merged holder is removed from the source's own inventory,
                                // not from this one.
                                inventoryItemController.Inventory.Remove(inventoryItemController.Item);
                                inventoryItemController.Item = null;
                                UpdateView();
                                inventoryItemController.UpdateView();
                                return;
                            }
                            else
                            {
                                var itemHolder = Item;
                                Item = inventoryItemController.Item;
                                inventoryItemController.Item = itemHolder;

                                inventoryItemController.UpdateView();
                                UpdateView();
                            }
                        }
                        else
                        {
                            _panel.MoveToInvPanel.Show(inventoryItemController, this);
                        }
                    }
                  
                }
               

            }

            // quickbar item
            var quickBarItemController = go.GetComponent<QuickSlotController>();
            if (quickBarItemController != null && quickBarItemController.Item != null)
            {
                // Merge needs equal Name and a stackable quick-slot item; the quick slot is
                // cleared without any inventory Remove call.
                if (Item != null && quickBarItemController.Item.Item.Name == Item.Item.Name && quickBarItemController.Item.Item.IsStackable)
                {
                    Item.ChangeAmount(quickBarItemController.Item.Amount);
                    quickBarItemController.Item = null;
                    UpdateView();
                    quickBarItemController.UpdateView();
                    return;
                }
                else
                {
                    if (Item != null)
                    {
                        // Swap: this cell's holder goes to the quick slot and the quick-slot
                        // holder comes here.
                        var itemHolder = quickBarItemController.Item;
                        quickBarItemController.Item = Item;
                        Item = itemHolder;

                        quickBarItemController.UpdateView();
                        UpdateView();
                        return;
                    }
                    else
                    {
                        // Empty cell: the quick-slot item moves in and the quick slot becomes
                        // empty.
                        Item = quickBarItemController.Item;
                        quickBarItemController.Item = null;
                        UpdateView();
                        quickBarItemController.UpdateView();
                    }
                }
            }

            var equipmentSlotController = go.GetComponent<EquipmentSlotController>();
            if (equipmentSlotController != null && equipmentSlotController.Item != null)
            {
               
                // An occupied cell leaves both slots unchanged; a swap here would put this cell's
                // item into the equipment slot with no category check.
                if (Item != null)
                {
                    return;
                }
                else
                {
                    // The equipment holder moves into this cell and the equipment slot is cleared.
                    Item = equipmentSlotController.Item;
                    equipmentSlotController.Item = null;
                    UpdateView();
                    equipmentSlotController.UpdateView();
                }
            }

        }


    }
}
