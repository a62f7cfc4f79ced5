/*
 * Panel with two slot grids, one bound to InputInventory and one to OutputInventory. It replaces
 * the base slot building with its own two loops and redraws on either inventory's OnChange event
 * instead of polling NeedsRefresh. Like the box panel, it hides the options button while shown.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Items;
using UnityEngine;

namespace Assets.Scripts.UI.InventoryControllers
{
    public class ItemConvertPanel : InventoryPanel
    {
        public InventoryBase InputInventory;
        public InventoryBase OutputInventory;
        public List<InventorySlotController> OutputSlots;
        public UIGrid OutputSlotsGrid;
        public int OutputSlotsCount;
        public GameObject StartConvertButton;
        public GameObject StopConvertButton;

        /// <summary>
        /// InputInventory and OutputInventory must be assigned before Init, since slots are bound
        /// to them and their OnChange events are subscribed here; the first Refresh draws the
        /// current contents.
        /// </summary>
        public override void Init(GameManager gameManager)
        {
            
            base.Init(gameManager);

         
            Hideable = true;
            CenterSideSingle = false;
            RightSideSingle = true;


            InitInputSlots();
            InitOutputSlots();

            Refresh();

            InputInventory.OnChange += Refresh;
            OutputInventory.OnChange += Refresh;
        }

        /// <summary>
        /// Left empty so base.Init creates no unbound slots; InitInputSlots fills Slots instead.
        /// </summary>
        protected override void InitSlots()
        {
          
        }

        /// <summary>
        /// Unlike the base, each slot is bound at creation with its index, so SetInventory is never
        /// needed.
        /// </summary>
        private void InitInputSlots()
        {

            Slots = new List<InventorySlotController>();
            
            for (int i = 0; i < SlotsCount; i++)
            {
                var slotGo = NGUITools.AddChild(SlotsGrid.gameObject, SlotItemPrefab);
                slotGo.name = "Slot_" + i.ToString();
                var slotController = slotGo.GetComponent<InventorySlotController>();
                slotController.Init(GameManager, InputInventory, this, i);
                Slots.Add(slotController);
            }
            SlotsGrid.Reposition();
        }

        private void InitOutputSlots()
        {

            OutputSlots = new List<InventorySlotController>();
            for (int i = 0; i < OutputSlotsCount; i++)
            {
                var slotGo = NGUITools.AddChild(OutputSlotsGrid.gameObject, SlotItemPrefab);
                slotGo.name = "OutputSlot_" + i.ToString();
                var slotController = slotGo.GetComponent<InventorySlotController>();
                slotController.Init(GameManager, OutputInventory, this, i);
                OutputSlots.Add(slotController);
            }
            OutputSlotsGrid.Reposition();
        }

      

        /// <summary>
        /// Has no null-inventory guard and relies on both lists having been built by Init.
        /// Zero-amount items are cleared from either grid before that slot is redrawn.
        /// </summary>
        public override void Refresh()
        {
            for (int i = 0; i < Slots.Count; i++)
            {
                if (Slots[i].Item != null && Slots[i].Item.Amount == 0)
                {
                    Slots[i].Item = null;
                }
                Slots[i].UpdateView();
            }

            for (int i = 0; i < OutputSlots.Count; i++)
            {
                if (OutputSlots[i].Item != null && OutputSlots[i].Item.Amount == 0)
                {
                    OutputSlots[i].Item = null;
                }
                OutputSlots[i].UpdateView();
            }
        }

        private void Start()
        {
            
        }

        /// <summary>
        /// Empty, so this panel neither polls NeedsRefresh nor destroys itself when the player
        /// dies.
        /// </summary>
        protected override void OnUpdate()
        {
        }

        public override bool Show()
        {
            base.Show();

            GameManager.Player.MainHud.OptionsButton.SetActive(false);
            return true;
        }

        public override void Hide()
        {
            base.Hide();
            GameManager.Player.MainHud.OptionsButton.SetActive(true);
        }
    }
}
