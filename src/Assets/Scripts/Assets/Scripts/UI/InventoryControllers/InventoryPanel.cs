/*
 * Grid inventory view. Init builds SlotsCount slot objects under SlotsGrid and a separate
 * move-to-inventory panel. SetInventory later binds every slot to an inventory by index, and each
 * frame the panel polls that inventory's NeedsRefresh flag to decide when to redraw. When the
 * player dies, a showing panel destroys itself and takes the move panel with it.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using NguiTabSelector;
using UnityEngine;

namespace Assets.Scripts.UI.InventoryControllers
{
    public class InventoryPanel : UIView
    {
        public MoveToInventoryPanel MoveToInvPanel;
        public GameObject MoveToInvPanelPrefab;

        /// <summary>
        /// Draggable item prefab
        /// </summary>
        public GameObject DraggableItemPrefab;

        /// <summary>
        /// Inventory slot prefab
        /// </summary>
        public GameObject SlotItemPrefab;

        /// <summary>
        /// Inventory slots quantity
        /// </summary>
        public int SlotsCount;

        /// <summary>
        /// Inventory slots
        /// </summary>
        public List<InventorySlotController> Slots;

        /// <summary>
        /// Inventory slots table
        /// </summary>
        public UIGrid SlotsGrid;
        public TweenPosition OpenCraftTweenPosition;

        private InventoryBase _inventory;

        public override void Init(GameManager gameManager)
        {
            base.Init(gameManager);

            Hideable = true;
            CenterSideSingle = true;

            InitSlots();

            InitMoveToInventoryPanel();
        }

        /// <summary>
        /// Virtual so subclasses can build their own slots. Slots made here are unbound and only
        /// become usable after SetInventory.
        /// </summary>
        protected virtual void InitSlots()
        {
            
            Slots = new List<InventorySlotController>();

            for (int i = 0; i < SlotsCount; i++)
            {
                var slotGo = NGUITools.AddChild(SlotsGrid.gameObject, SlotItemPrefab);
                slotGo.name = "Slot_" + i.ToString();
                var slotController = slotGo.GetComponent<InventorySlotController>();
                Slots.Add(slotController);
            }
            SlotsGrid.Reposition();
        }

        protected void InitMoveToInventoryPanel()
        {
            // The move panel is parented to this panel's parent rather than to the panel itself,
            // so it would outlive it; OnDestroy removes it explicitly.
            var moveGo = NGUITools.AddChild(transform.parent.gameObject, MoveToInvPanelPrefab);
            MoveToInvPanel = moveGo.GetComponent<MoveToInventoryPanel>();
            MoveToInvPanel.Hide();
        }

        /// <summary>
        /// Must follow Init, because it only walks slots already in Slots; each slot receives its
        /// index i along with the inventory.
        /// </summary>
        public void SetInventory(InventoryBase inventory)
        {
            _inventory = inventory;
            for (int i = 0; i < Slots.Count; i++)
            {
                Slots[i].Init(GameManager, inventory, this, i);
            }
        }

        public override bool Show()
        {
            base.Show();

            // While the craft panel's root is active, the position tween is played forward so this
            // panel is placed differently.
            if(GameManager.Player.MainHud.CraftPanel.Root.activeSelf)
            {
                OpenCraftTweenPosition.PlayForward();
            }
            return true;
        }

        /// <summary>
        /// Does nothing until SetInventory has supplied an inventory. A holder whose Amount is 0 is
        /// removed from its slot before the redraw, so a stack used down to 0 shows as an empty
        /// slot.
        /// </summary>
        public virtual void Refresh()
        {
            if (_inventory == null)
            {
                return;
            }
            for (int i = 0; i < Slots.Count; i++)
            {
                if (Slots[i].Item != null && Slots[i].Item.Amount == 0)
                {
                    Slots[i].Item = null;
                }
                Slots[i].UpdateView();
            }
        }

        private void Update()
        {
            OnUpdate();
        }

        protected virtual void OnUpdate()
        {
            if (_inventory != null && _inventory.NeedsRefresh)
            {
                // The flag is cleared before redrawing so each request causes exactly one refresh.
                _inventory.NeedsRefresh = false;
                Refresh();
            }
            if (GameManager.Player.IsDead && IsShowing)
            {
                IsShowing = false;
                Destroy(gameObject);
            }
        }

        private void OnDestroy()
        {
            if (MoveToInvPanel != null)
            {
                Destroy(MoveToInvPanel.gameObject);
            }
        }
    }
}
