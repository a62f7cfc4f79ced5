/*
 * Chicken coop panel with three inventory slot panels: chickens, eggs and feed. OnInitialize
 * initializes each panel, SetInventories binds each panel to its inventory, and Refresh redraws
 * all three.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.UI.UiBaseControllers;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class ChickenCoopPanel : UiBasePanelView
    {
        public InventorySlotsPanel ChickenInventoryPanel;
        public InventorySlotsPanel EggsInventoryPanel;
        public InventorySlotsPanel FeedInventoryPanel;

        protected override void OnInitialize()
        {
            ChickenInventoryPanel.Initialize();
            EggsInventoryPanel.Initialize();
            FeedInventoryPanel.Initialize();
        }

        /// <summary>
        /// The arguments go to the chicken, egg and feed panels in that order.
        /// </summary>
        public void SetInventories(Inventory chickenInventory, Inventory eggsInventory, Inventory feedInventory)
        {
            ChickenInventoryPanel.SetInventory(chickenInventory);
            EggsInventoryPanel.SetInventory(eggsInventory);
            FeedInventoryPanel.SetInventory(feedInventory);
        }

        public void Refresh()
        {
            ChickenInventoryPanel.Refresh();
            EggsInventoryPanel.Refresh();
            FeedInventoryPanel.Refresh();
        }
        
        
    }
}
