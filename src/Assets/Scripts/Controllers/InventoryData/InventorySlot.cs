/*
 * Slot owned by an Inventory that defers auto wear-out checks and change notifications to that
 * inventory.
 */
using Models.SaveModels;

namespace Controllers.InventoryData
{
    public class InventorySlot : ItemHolderSlot
    {
        public InventorySlot(Inventory baseInventory, InventorySlotSaveModel saveModel = null) : base(saveModel)
        {
            BaseInventory = baseInventory;
        }

        public Inventory BaseInventory { get; protected set; }

        public bool NeedAutoWearout()
        {
            return BaseInventory.NeedAutoWearout();
        }

        /// <summary>
        /// Replaces the base notification entirely, so OnItemChange is not raised and the
        /// zero-amount clearing in the base does not run here.
        /// </summary>
        public override void NotifyOnChange()
        {
            BaseInventory.NotifyChanged();
        }
    }
}
