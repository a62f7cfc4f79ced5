/*
 * Holds the player's own inventory and an optional second inventory that is handed in from
 * outside. TakeAllFromSlaveInventory merges the second inventory's contents into PlayerInventory.
 * While no second inventory has been set, it does nothing.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.SaveModels.Player;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
    public class PlayerInventoryController
    {
        public PlayerInventory PlayerInventory;
        public Inventory SlaveInventory { get; private set; }

        public PlayerInventoryController()
        {
            this.PlayerInventory = new PlayerInventory();
        }

        public void InitializeDefault()
        {
            this.PlayerInventory.InitializeDefault();
        }

        public void RestoreFromModel(PlayerInventorySaveModel playerInventorySaveModel)
        {
            this.PlayerInventory.RestoreFromModel(playerInventorySaveModel);
        }

        public void SetSlaveInventory(Inventory inventory)
        {
            // The reference stays until the next call replaces it. Passing null turns
            // TakeAllFromSlaveInventory into a no-op.
            this.SlaveInventory = inventory;
        }

        public void TakeAllFromSlaveInventory()
        {
            if (this.SlaveInventory != null)
            {
                this.PlayerInventory.Merge(this.SlaveInventory);
            }
        }
    }
}
