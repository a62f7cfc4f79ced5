/*
 * Shows one worn clothing item and lets the player swap it by drag and drop. SlotType picks which
 * of the four clothing slots of the shared Inventory it reads and writes. Init must run before
 * anything else, because Item, UpdateView and the drag handlers all use the inventory, manager and
 * icon height it stores. Starting a drag creates a draggable copy under this slot; the copy
 * follows the pointer and is destroyed when the drag ends. Dropping an inventory or quick-slot
 * item here swaps the two holders only if the item is clothing of this slot's kind, refreshes both
 * views and then invokes OnDropAction.
 */
using System;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.UI.InventoryControllers
{
    /// <summary>
    /// Each value selects the Inventory property that Item maps to and the one ClothingCategory
    /// that CheckItemPurpose accepts.
    /// </summary>
    public enum EquipmentSlotType
    {
        Hat,
        Vest,
        Pants,
        Boots
    }


    public class EquipmentSlotController : MonoBehaviour
    {
        public UILabel ItemNameLabel;
        public UISprite ItemIcon;
        public UILabel DescriptionLabel;

        public EquipmentSlotType SlotType; 
        public string SlotName; 

        /// <summary>
        /// Set only by Init, and every access to Item goes through it.
        /// </summary>
        public Inventory Inventory { get; private set; }

        /// <summary>
        /// Invoked after a drop of a non-null inventory or quick-slot item, whether or not the swap
        /// was accepted.
        /// </summary>
        public Action<EquipmentSlotController> OnDropAction;
        public Action<EquipmentSlotController> OnUpdateViewAction;

        private GameManager _gameManager;

        private GameObject _dragObject;
        private EquipmentPanel _panel;
        /// <summary>
        /// Icon height captured at Init, used as the fixed target height whenever the icon is
        /// resized for an item.
        /// </summary>
        private int _startIconHeight;

        /// <summary>
        /// Inventory slot Item
        /// </summary>
        public ItemHolder Item
        {
            // Returns the Inventory slot that matches SlotType, or null for a SlotType value
            // outside the four named ones.
            get
            {
                if (SlotType == EquipmentSlotType.Hat)
                {
                    return Inventory.HatSlot;
                }
                if (SlotType == EquipmentSlotType.Vest)
                {
                    return Inventory.VestSlot;
                }
                if (SlotType == EquipmentSlotType.Pants)
                {
                    return Inventory.PantsSlot;
                }
                if (SlotType == EquipmentSlotType.Boots)
                {
                    return Inventory.BootsSlot;
                }
                return null;
            }
            // Writes only the slot that matches SlotType; for an unnamed SlotType value the
            // assignment has no effect.
            set
            {
                if (SlotType == EquipmentSlotType.Hat)
                {
                    Inventory.HatSlot = value;
                }
                if (SlotType == EquipmentSlotType.Vest)
                {
                    Inventory.VestSlot = value;
                }
                if (SlotType == EquipmentSlotType.Pants)
                {
                    Inventory.PantsSlot = value;
                }
                if (SlotType == EquipmentSlotType.Boots)
                {
                    Inventory.BootsSlot = value;
                }
            }
        }


        public void Init(GameManager gameManager, Inventory inventory, EquipmentPanel panel)
        {
            _gameManager = gameManager;
            Inventory = inventory;
            _panel = panel;

            // Read here, before any UpdateView resizes the icon, so that later resizes all start
            // from the same base height.
            _startIconHeight = ItemIcon.height;
        }

        public void UpdateView()
        {
            if (Item != null)
            {
                // An emptied holder is cleared from the inventory slot, and the recursive call
                // then takes the empty branch, so the recursion goes only one level deep.
                if (Item.Amount == 0)
                {
                    Item = null;
                    UpdateView();
                    return;
                }

                ItemIcon.enabled = true;
                ItemIcon.spriteName = Item.Item.IconSprite;
                ItemNameLabel.text = Localization.Get(Item.Item.LocalizedName);
                DescriptionLabel.text = string.Empty;
                if (Item.Item.ItemEffect != null)
                {
                    // For example, an effect worth 5 points shows its effect type followed by "
                    // +5".
                    DescriptionLabel.text = "Effect: " + Item.Item.ItemEffect.EffectType + " +" + Item.Item.ItemEffect.EffectPoints;
                }

                GameHelper.SetSpriteSizeByHeight(ItemIcon, _startIconHeight);
            }
            else
            {
                ItemIcon.enabled = false;
                ItemNameLabel.text = string.Empty;
                DescriptionLabel.text = string.Empty;
            }
        }

        private void InstantiateDragObject()
        {
            // The prefab comes from the player's inventory panel, not from _panel; the copy is
            // placed at this slot's origin at unit scale so it starts over the slot.
            _dragObject = Instantiate(_gameManager.Player.InventoryPanel.DraggableItemPrefab) as GameObject;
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
            // Relies on OnDragStart having created _dragObject, which it does whenever Item is
            // non-null. The screen delta is scaled into UI units: a delta of (10, -4) with an
            // adjustment of 2 moves the copy by (20, -8).
            var pos = _dragObject.transform.localPosition;
            float pixelSize = _gameManager.DisplayManager.UIRoot.pixelSizeAdjustment;
            pos.x += delta.x * pixelSize;
            pos.y += delta.y * pixelSize;
            _dragObject.transform.localPosition = pos;
        }

        private void OnDragEnd()
        {
            // A drag that began on an empty slot created no copy.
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
                // The holder already in this slot, which may be null, moves to the source slot; if
                // the item does not fit, both slots stay as they were.
                if (CheckItemPurpose(inventoryItemController.Item.Item))
                {
                    var itemHolder = Item;
                    Item = inventoryItemController.Item;
                    inventoryItemController.Item = itemHolder;

                    inventoryItemController.UpdateView();
                    UpdateView();
                }
                if (OnDropAction != null)
                {
                    OnDropAction(this);
                }
                return;
            }

            // quickbar item
            var quickBarItemController = go.GetComponent<QuickSlotController>();
            // Same swap as above for a quick-bar source, again only for fitting clothing.
            if (quickBarItemController != null && quickBarItemController.Item != null)
            {
                if (CheckItemPurpose(quickBarItemController.Item.Item))
                {
                    var itemHolder = Item;
                    Item = quickBarItemController.Item;
                    quickBarItemController.Item = itemHolder;
                    UpdateView();
                    quickBarItemController.UpdateView();
                }
                if (OnDropAction != null)
                {
                    OnDropAction(this);
                }
                return;
            }
        }

        /// <summary>
        /// True only for clothing whose ClothingCategory equals this slot's type; for example, a
        /// vest dropped on a Hat slot gives false.
        /// </summary>
        private bool CheckItemPurpose(ItemBase item)
        {
            if (item.Category == ItemCategory.Сlothing)
            {
                if (SlotType == EquipmentSlotType.Hat && item.ClothingCategory == ClothingCategory.Hat)
                {
                    return true;
                }
                if (SlotType == EquipmentSlotType.Vest && item.ClothingCategory == ClothingCategory.Vest)
                {
                    return true;
                }
                if (SlotType == EquipmentSlotType.Pants && item.ClothingCategory == ClothingCategory.Pants)
                {
                    return true;
                }
                if (SlotType == EquipmentSlotType.Boots && item.ClothingCategory == ClothingCategory.Boots)
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
            return false;
        }

    }
}
