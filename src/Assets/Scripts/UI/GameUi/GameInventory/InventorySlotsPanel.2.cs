/*
 * Builds one slot view per slot of an Inventory inside a UIGrid and keeps the views current.
 * OnInitialize loads the optional slot requirement template and, when show parameters are given,
 * calls SetInventory with the "inventory" entry and then Refresh. SetInventory sizes and creates
 * the slot views, subscribes to the inventory's OnChange so every change triggers Refresh, and
 * registers the inventory as the player's slave inventory. Close clears that registration, and
 * OnDestroy removes the change handler.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class InventorySlotsPanel : UiBasePanelView
    {
        /// <summary>
        /// When non-empty, every slot created by InitSlots is given this type and the loaded
        /// template, through the three-argument SetInventorySlot.
        /// </summary>
        [Header("Requirement")] [SerializeField] private string _slotRequirementType;
        [SerializeField] private UISprite _requirementIcon;

        /// <summary>
        /// Copied from MaxSlotsAmount in SetInventory; it fixes how many slot views InitSlots
        /// creates.
        /// </summary>
        public int SlotsCount { get; protected set; }
        public List<InventorySlotViewController> InventorySlotViewControllers;

        public UIGrid SlotsGrid;

        protected SlotRequirementTemplate _requirement;
        protected Inventory _inventory;
        /// <summary>
        /// Set only once SetInventory has run, so OnDestroy does not touch _inventory when no
        /// inventory was ever assigned.
        /// </summary>
        protected bool _invSet;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            if (!string.IsNullOrEmpty(_slotRequirementType))
            {
                _requirement = SlotRequirementTemplate.GetTemplate(_slotRequirementType);
                // The panel's requirement icon shows the template's icon; a type with no template
                // entry fails here at initialization.
                _requirementIcon.spriteName = _requirement.Icon;
            }

            if (ShowParams != null)
            {
                // The inventory is read from the "inventory" show parameter; the explicit Refresh
                // draws the slots once, before any OnChange event arrives.
                SetInventory(ShowParams["inventory"] as Inventory);
                Refresh();
            }
        }

        public void SetInventory(Inventory inventory)
        {
            _inventory = inventory;
            // SlotsCount must be set before InitSlots, because the creation loop runs up to it.
            SlotsCount = _inventory.MaxSlotsAmount;
            InitSlots();

            _inventory.OnChange += OnInventoryChange;
            _invSet = true;
            // The player's InventoryController is pointed at this inventory while the panel is
            // open; Close resets it to null.
            GameManager.DataManager.MainGameLogic.LevelManager.Player.InventoryController.SetSlaveInventory(_inventory);
        }

        private void OnInventoryChange()
        {
            Refresh();
        }

        /// <summary>
        /// Rebuilds all slot views; for example, an inventory with MaxSlotsAmount 6 produces
        /// children named Slot_0 through Slot_5, one per inventory index.
        /// </summary>
        protected void InitSlots()
        {
            ClearSlots();

            for (int i = 0; i < SlotsCount; i++)
            {
                var go = AssetResourcesManager.AddChildFromReference(SlotsGrid.gameObject, "InventorySlot");
                go.name = "Slot_" + i;
                var slotViewController = go.GetComponent<InventorySlotViewController>();
                InventorySlotViewControllers.Add(slotViewController);
                // Initialize runs before the slot is assigned, so the view's OnInitialize has
                // cached its icon height and subscribed to selection events first.
                slotViewController.Initialize();

                if (string.IsNullOrEmpty(_slotRequirementType))
                {
                    slotViewController.SetInventorySlot(_inventory.GetInventorySlotAtIndex(i));
                }
                else
                {
                    slotViewController.SetInventorySlot(_inventory.GetInventorySlotAtIndex(i), _slotRequirementType, _requirement);
                }

            }

            // The grid is laid out once after all children exist, not once per slot.
            SlotsGrid.Reposition();
        }

        /// <summary>
        /// Destroys existing slot objects and empties the list; if the list was never created, it
        /// creates it so InitSlots can add to it.
        /// </summary>
        private void ClearSlots()
        {
            if (InventorySlotViewControllers != null)
            {
                foreach (var slot in InventorySlotViewControllers)
                {
                    Destroy(slot.gameObject);
                }

                InventorySlotViewControllers.Clear();
            }
            else
            {
                InventorySlotViewControllers = new List<InventorySlotViewController>();
            }
        }

        /// <summary>
        /// Redraws every slot view; UpdateView also applies auto wear-out, so a refresh can replace
        /// worn items. Does nothing until an inventory is set.
        /// </summary>
        public virtual void Refresh()
        {
            if (_inventory == null)
            {
                return;
            }

            for (int i = 0; i < InventorySlotViewControllers.Count; i++)
            {
                InventorySlotViewControllers[i].UpdateView();
            }
        }

        public override void Close()
        {
            base.Close();
            GameManager.DataManager.MainGameLogic.LevelManager.Player.InventoryController.SetSlaveInventory(null);
        }

        void OnDestroy()
        {
            // Unsubscribes only when SetInventory ran and the event still has handlers.
            if (_invSet && _inventory.OnChange != null)
            {
                _inventory.OnChange -= OnInventoryChange;
            }
        }
    }
}
