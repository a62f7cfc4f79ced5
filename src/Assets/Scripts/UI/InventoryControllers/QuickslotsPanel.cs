/*
 * Binds a set of quick slot controllers to an inventory's quick slots and tracks the last clicked
 * slot. SetInventory must run before any click is handled. A click sets ActiveSlot and drops the
 * construction template if the new slot can't place it. It then redraws every slot.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.UI.InventoryControllers
{
    public class QuickslotsPanel : UIView
    {
        public System.Collections.Generic.List<QuickSlotController> QuickSlots;
        
        private Inventory _inventory;


        /// <summary>
        /// Last clicked slot, set by OnSlotClicked; it can be null, which OnSlotClicked checks for.
        /// </summary>
        public QuickSlotController ActiveSlot { get; set; }


        public override void Init(GameManager gameManager)
        {
            base.Init(gameManager);
            CenterSideSingle = false;
            LeftSideSingle = false;
            Hideable = false;
        }

        public void SetInventory(Inventory inventory)
        {
            _inventory = inventory;
            // Iterates the inventory's quick slot count, so QuickSlots must hold at least that
            // many controllers. Controller i is tied to inventory quick slot i and named, for
            // example, "Quick Slot 0".
            for (int i = 0; i < _inventory.QuickSlots.Count; i++)
            {
                QuickSlots[i].Init(GameManager, _inventory, this, i);
                QuickSlots[i].SlotName = "Quick Slot " + i;
                QuickSlots[i].UpdateView();
                QuickSlots[i].OnClickAction += OnSlotClicked;
            } 
        }

        private void OnSlotClicked(QuickSlotController quickSlotController)
        {
            ActiveSlot = quickSlotController;

            if (GameManager.Player.ConstructionTemplate != null)
            {
                // The template is kept only when the newly active slot holds a ConstructionItem.
                // An empty slot, a null slot or any other item type destroys it and hides the
                // construction help buttons.
                if (ActiveSlot == null || ActiveSlot.Item == null || ActiveSlot.Item.Item is ConstructionItem == false)
                {
                    Destroy(GameManager.Player.ConstructionTemplate);
                    GameManager.Player.MainHud.EnableConstructionHelpButtons(false);
                }
            }

           
            // Every slot is redrawn, not just the clicked one, so both the previous and the new
            // active slot refresh.
            foreach (QuickSlotController slot in QuickSlots)
            {
                slot.UpdateView();
            }
            
        }

        /// <summary>
        /// Redraws every controller in QuickSlots, including any beyond the inventory's quick slot
        /// count.
        /// </summary>
        public void Refresh()
        {
            for (int i = 0; i < QuickSlots.Count; i++)
            {
                QuickSlots[i].UpdateView();
            }
        }
    }
}
