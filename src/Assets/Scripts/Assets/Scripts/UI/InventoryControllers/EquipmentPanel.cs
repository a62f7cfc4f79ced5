/*
 * Side panel holding the player's four equipment slots plus a drop area. Init wires the drop area
 * and binds each slot to the player's inventory, giving it a display name and an EquipmentSlotType
 * before its first redraw. UpdateView then redraws all four together.
 */
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.InventoryControllers
{
    public class EquipmentPanel : UIView
    {
        public DropPlaceController DropPlace;

        public EquipmentSlotController HatSlot;
        public EquipmentSlotController VestSlot;
        public EquipmentSlotController PantsSlot;
        public EquipmentSlotController BootsSlot;
        


	    public override void Init(GameManager gameManager)
        {
            base.Init(gameManager);

            CenterSideSingle = false;
            LeftSideSingle = true;
            Hideable = true;

            DropPlace.Init(gameManager);

            // SlotName and SlotType are set after Init, and UpdateView comes last so the slot is
            // first drawn with both in place.
            HatSlot.Init(gameManager, gameManager.Player.Inventory, this);
            HatSlot.SlotName = "Helmet";
            HatSlot.SlotType = EquipmentSlotType.Hat;
            HatSlot.UpdateView();

            VestSlot.Init(gameManager, gameManager.Player.Inventory, this);
            VestSlot.SlotName = "Vest";
            VestSlot.SlotType = EquipmentSlotType.Vest;
            VestSlot.UpdateView();
            
            PantsSlot.Init(gameManager, gameManager.Player.Inventory, this);
            PantsSlot.SlotName = "Pants";
            PantsSlot.SlotType = EquipmentSlotType.Pants;
            PantsSlot.UpdateView();

            BootsSlot.Init(gameManager, gameManager.Player.Inventory, this);
            BootsSlot.SlotName = "Boots";
            BootsSlot.SlotType = EquipmentSlotType.Boots;
            BootsSlot.UpdateView();
        }

        public void UpdateView()
        {
            HatSlot.UpdateView();
            VestSlot.UpdateView();
            PantsSlot.UpdateView();
            BootsSlot.UpdateView();
        }


        /// <summary>
        /// Once the player is dead, a showing panel clears its flag and destroys its own GameObject
        /// rather than just hiding.
        /// </summary>
        private void Update()
        {
            if (GameManager.Player.IsDead && IsShowing)
            {
                IsShowing = false;
                Destroy(gameObject);
            }
        }

    }
}
