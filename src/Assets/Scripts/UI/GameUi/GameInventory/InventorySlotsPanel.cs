/*
 * Builds one slot view per slot of an Inventory under a grid and keeps the views in step with that
 * inventory. SetInventory is the entry point, called directly or from OnInitialize with the
 * "inventory" show parameter. It records the slot count, rebuilds the slot views, subscribes to
 * the inventory's OnChange so each change redraws every slot, and registers the inventory as the
 * player's slave inventory, which Close clears again. An optional requirement type, set in the
 * inspector, is resolved once in OnInitialize and handed to every slot.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.InventoryData;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// Panel that represents slots. 
    /// </summary>
    public class InventorySlotsPanel : UiBasePanelView
    {
        /// <summary>
        /// Filled by InitSlots in slot order, so entry i shows inventory slot i; ClearSlots creates
        /// the list when it is null.
        /// </summary>
        public List<InventorySlotViewController> InventorySlotViewControllers;
        public int SlotsCount { get; protected set; }
        public UIGrid SlotsGrid;
        /// <summary>
        /// When empty, slots are created without a requirement and the requirement icon is left
        /// untouched.
        /// </summary>
        [SerializeField] [Header("Requirement")]
        private string _slotRequirementType;
        [SerializeField] private UISprite _requirementIcon;
        
        protected SlotRequirementTemplate _requirement;
        protected Inventory _inventory;
        /// <summary>
        /// Set only after SetInventory has subscribed, so OnDestroy unsubscribes only from an
        /// inventory it actually subscribed to.
        /// </summary>
        protected bool _invSet;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            if (!string.IsNullOrEmpty(_slotRequirementType))
            {
                _requirement = SlotRequirementTemplate.GetTemplate(_slotRequirementType);
                GameHelper.SetSprite(_requirementIcon, _requirement.Icon);
            }

            // Panels shown without parameters wait for an explicit SetInventory call, as OvenPanel
            // makes for its three inventories.
            if (ShowParams != null)
            {
                SetInventory(ShowParams["inventory"] as Inventory);
                Refresh();
            }

        }

        /// <summary>
        /// Setup panel inventory and create visuals
        /// this method used if panel shown over MessageDispatcher
        /// </summary>
        /// <param name="inventory"></param>
        public void SetInventory(Inventory inventory)
        {
            _inventory = inventory;
            // The view count follows the inventory's maximum slots, not how many are filled, so
            // empty slots get views too.
            SlotsCount = _inventory.MaxSlotsAmount;
            InitSlots();
            _inventory.OnChange += OnInventoryChange;
            _invSet = true;
            GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.InventoryController.SetSlaveInventory(_inventory);
            Refresh();
        }

        private void OnInventoryChange()
        {
            Refresh();
        }

        protected void InitSlots()
        {
            // Destroys views from any earlier inventory first, so calling SetInventory again
            // replaces the grid instead of appending to it.
            ClearSlots();

            //instantiate slots
            for (int i = 0; i < SlotsCount; i++)
            {
                //instantiate slot, set parent
                GameObject inventorySlot = AssetResourcesManager.AddChildFromReference(SlotsGrid.gameObject, "InventorySlot");
                inventorySlot.name = "Slot_" + i;
                InventorySlotViewController inventorySlotViewController = inventorySlot.GetComponent<InventorySlotViewController>();
                InventorySlotViewControllers.Add(inventorySlotViewController);

                // Initialized before SetInventorySlot so the slot view's own setup has run before
                // it is bound to data.
                inventorySlotViewController.Initialize();

                if (!string.IsNullOrEmpty(_slotRequirementType))
                {
                    inventorySlotViewController.SetInventorySlot(_inventory.GetInventorySlotAtIndex(i), _slotRequirementType, _requirement);
                }
                else
                {
                    inventorySlotViewController.SetInventorySlot(_inventory.GetInventorySlotAtIndex(i));
                }
            }

            // Lays out the grid once, after all children are added, rather than once per slot.
            SlotsGrid.Reposition();
        }

        /// <summary>
        /// Destroy created slots
        /// </summary>
        private void ClearSlots()
        {
            if (InventorySlotViewControllers != null)
            {
                foreach (var invSlot in InventorySlotViewControllers)
                {
                    Destroy(invSlot.gameObject);
                }

                InventorySlotViewControllers.Clear();
            }
            else
            {
                InventorySlotViewControllers = new List<InventorySlotViewController>();
            }
        }

        /// <summary>
        ///  Update item information
        /// </summary>
        public virtual void Refresh()
        {
            // Returns before any inventory is set, when the slot views may not exist yet.
            if (_inventory == null) return;

            for (int i = 0; i < InventorySlotViewControllers.Count; i++)
            {
                InventorySlotViewControllers[i].UpdateView();
            }
        }

        public override void Close()
        {
            base.Close();
            // Undoes the registration made in SetInventory, so the player's inventory controller
            // no longer points at this inventory after the panel closes.
            GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.InventoryController.SetSlaveInventory(null);
        }

        private void OnDestroy()
        {
            if (_invSet && _inventory.OnChange != null)
                _inventory.OnChange -= OnInventoryChange;
        }
    }
}
