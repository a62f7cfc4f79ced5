/*
 * Binds one entry of an inventory's quick-slot array to an on-screen slot. The Item property reads
 * and writes Inventory.QuickSlots at the index passed to Init, so Init must run before Item or the
 * icon size is used. UpdateView redraws the icon, name and amount, and tints the slot green when
 * the owning panel marks it active. Dragging spawns a temporary draggable copy parented to the
 * slot. Drops from inventory, quick or equipment slots swap or move holders and refresh both
 * sides. Clicking uses the held item through the player, or clears what the hands hold when the
 * slot is empty.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.UI.InventoryControllers
{
    public class QuickSlotController : MonoBehaviour
    {
        public UILabel ItemNameLabel;
        public UILabel ItemAmountLabel;
        public UISprite ItemIcon;
        public string SlotName;
        /// <summary>
        /// Invoked with this slot: the click callback runs before the item is used, and the drop
        /// callback runs only after a drop has changed a slot.
        /// </summary>
        public System.Action<QuickSlotController> OnClickAction;
        public System.Action<QuickSlotController> OnDropAction;
        public System.Action<QuickSlotController> OnUpdateViewAction;

        private GameManager _gameManager;
        private GameObject _dragObject;
        private QuickslotsPanel _panel;
        /// <summary>
        /// Mirrors whether the panel's ActiveSlot was this slot at the last UpdateView. Every write
        /// to Item resets it to false, so that CheckSelectedState drops the selection.
        /// </summary>
        private bool _selected;
        /// <summary>
        /// Icon height captured at Init, so that each new sprite is rescaled to the same height.
        /// </summary>
        private int _startSpriteHeight;

        public Inventory Inventory { get; private set; }
        public int InventoryQuickSlotId { get; private set; }

        public ItemHolder Item
        {
            get { return Inventory.QuickSlots[InventoryQuickSlotId]; }
            // Writes straight into the inventory array, then clears selection. With _selected
            // false, CheckSelectedState releases the panel's active slot if it is this one,
            // destroys any hand weapon, and redraws.
            set
            {
                Inventory.QuickSlots[InventoryQuickSlotId] = value;
                _selected = false;
                CheckSelectedState();
            }
        }

        public void Init(GameManager gameManager, Inventory inventory, QuickslotsPanel panel, int quickslotsSlotId)
        {
            _gameManager = gameManager;
            InventoryQuickSlotId = quickslotsSlotId;
            Inventory = inventory;
            _panel = panel;
            // Read before any sprite is swapped, so later icons keep the prefab's original height.
            _startSpriteHeight = ItemIcon.height;
        }

        public void UpdateView()
        {
            // With no panel, the tint and _selected are left unchanged.
            if (_panel != null)
            {
                if (_panel.ActiveSlot == this)
                {
                    ItemIcon.color = Color.green;
                    _selected = true;
                }
                else
                {
                    ItemIcon.color = Color.white;
                    _selected = false;
                }
            }

            if (Item != null)
            {
                // A holder used up to zero is removed from the quick slot, and the view is drawn
                // again through the empty branch.
                if (Item.Amount == 0)
                {
                    Item = null;
                    UpdateView();
                    return;
                }
                ItemIcon.enabled = true;
                ItemIcon.spriteName = Item.Item.IconSprite;
                ItemNameLabel.text = Localization.Get(Item.Item.LocalizedName);
                ItemAmountLabel.text = Item.Amount.ToString();

                GameHelper.SetSpriteSizeByHeight(ItemIcon, _startSpriteHeight);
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
            // The copy is parented to this slot at zero local offset and unit scale, so it starts
            // over the icon; OnDrag moves it from there.
            _dragObject = Instantiate(_gameManager.Player.InventoryPanel.DraggableItemPrefab);
            _dragObject.transform.parent = transform;
            _dragObject.transform.localPosition = Vector3.zero;
            _dragObject.transform.localScale = Vector3.one;
            InventoryDraggableItem draggableItem = _dragObject.GetComponent<InventoryDraggableItem>();
            draggableItem.Init(Item);
        }

        private void OnDragStart()
        {
            if (Item == null)
                return;

            InstantiateDragObject();
        }

        private void OnDrag(Vector2 delta)
        {
            if (Item == null)
                return;

            Vector3 pos = _dragObject.transform.localPosition;
            // Scales the drag delta by the UI root's pixel size adjustment: a delta of 10 with an
            // adjustment of 2 moves the copy 20 local units.
            float ps = _gameManager.DisplayManager.UIRoot.pixelSizeAdjustment;
            pos.x += delta.x * ps;
            pos.y += delta.y * ps;
            _dragObject.transform.localPosition = pos;
        }

        private void OnDragEnd()
        {
            if (_dragObject == null)
                return;

            Destroy(_dragObject);
        }

        /// <summary>
        /// Swaps holders with a filled inventory or quick slot. An equipment item is taken only
        /// when this slot is empty, and the equipment slot is then cleared. Dropping an empty slot
        /// or any other object changes nothing.
        /// </summary>
        private void OnDrop(GameObject go)
        {
            var slot = go.GetComponent<InventorySlotController>();
            if (slot != null && slot.Item != null)
            {
                ItemHolder item = Item;
                Item = slot.Item;
                slot.Item = item;
                _selected = false;
                CheckSelectedState();
                slot.UpdateView();
                UpdateView();

                if (OnDropAction != null)
                {
                    OnDropAction(this);
                }
            }          
            else
            {
                var quickSlot = go.GetComponent<QuickSlotController>();
                if (quickSlot != null && quickSlot.Item != null)
                {
                    ItemHolder item = Item;
                    Item = quickSlot.Item;
                    quickSlot.Item = item;
                    _selected = false;
                    CheckSelectedState();
                    UpdateView();
                    quickSlot.UpdateView();

                    if (OnDropAction != null)
                    {
                        OnDropAction(this);
                    }
                }
                else
                {
                    var equipmentSlot = go.GetComponent<EquipmentSlotController>();
                    if (equipmentSlot != null && equipmentSlot.Item != null)
                    {
                        if (Item == null)
                        {
                            Item = equipmentSlot.Item;
                            equipmentSlot.Item = null;
                            _selected = false;
                            CheckSelectedState();
                            UpdateView();
                            equipmentSlot.UpdateView();
                            if (OnDropAction != null)
                            {
                                OnDropAction(this);
                            }
                            
                        }
                    }
                } 
            } 
                       
        }

        /// <summary>
        /// Acts only when the slot has been deselected, which keeps the hand weapon when the active
        /// slot is merely redrawn.
        /// </summary>
        private void CheckSelectedState()
        {
            if (!_selected)
            {
                if (_panel.ActiveSlot == this)
                {
                    _panel.ActiveSlot = null;
                    if (_gameManager.Player.CurrentHandWeapon != null)
                    {
                        Destroy(_gameManager.Player.CurrentHandWeapon);
                        _gameManager.Player.SetHandsAnimation("Idle");
                    }
                }
                UpdateView();
            }
        }

        private void OnClick()
        {
            if(OnClickAction != null)
            {
                OnClickAction(this);
            }

            if (Item != null && Item.Item != null)
            {
                // UseItem may consume the holder. UpdateView then nulls a zero-amount holder, so
                // PrevSelectedItem is read after the redraw and can become null.
                _gameManager.Player.UseItem(Item);
                UpdateView();
                _gameManager.Player.PrevSelectedItem = Item == null ? null : Item.Item;
            }
            else
            {
                // An empty slot puts things away: the hand weapon and any pending ground placement
                // object are destroyed, and the hands return to Idle.
                if (_gameManager.Player.CurrentHandWeapon != null)
                {
                    Destroy(_gameManager.Player.CurrentHandWeapon);
                    _gameManager.Player.SetHandsAnimation("Idle");
                }
			
				if (_gameManager.Player.CurrentGroundPlacementObject != null)
				{
					Destroy(_gameManager.Player.CurrentGroundPlacementObject);
					_gameManager.Player.SetHandsAnimation("Idle");
				}
            }

        }
    }
}
