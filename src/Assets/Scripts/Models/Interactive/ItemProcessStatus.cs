/*
 * Holds the live state of a fuel and conversion process and converts it to and from
 * ConversionSaveModelComponent. Items are saved by their first name and looked up in the item pool
 * on load. ItemBase.ItemBaseNull means no item and is compared by reference. Only the current
 * timers, the items and OnProgress are saved. The Full* times and skip prices are not saved, so
 * the owner must set them after construction.
 */
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;

namespace Assets.Scripts.Models.Interactive
{
    public class ItemProcessStatus
    {
        public ItemBase ItemFuel;
        public ItemBase ItemProcessing;

        public int FullSkipPrice;
        public int SkipPrice;

        public float FullFuelBurnTime;
        public float CurrentFuelBurnTime;

        public float FullResourceConversionTime;
        public float CurrentResourceConversionTime;

        public bool OnProgress;

        /// <summary>
        /// A null or omitted model gives an idle, empty status, with the Full* times left at 0.
        /// </summary>
        public ItemProcessStatus(ConversionSaveModelComponent saveModel = null)
        {
            if (saveModel == null)
            {
                ItemFuel = ItemBase.ItemBaseNull;
                ItemProcessing = ItemBase.ItemBaseNull;
                CurrentFuelBurnTime = 0;
                CurrentResourceConversionTime = 0f;
                OnProgress = false;
            }
            else
            {
                // A null or empty saved name becomes ItemBaseNull. Any other name is looked up in
                // the pool.
                ItemFuel = !string.IsNullOrEmpty(saveModel.ItemFuel) ? FactoryManager.ItemBasePool.GetItem(saveModel.ItemFuel) : ItemBase.ItemBaseNull;
                ItemProcessing = !string.IsNullOrEmpty(saveModel.ItemProcessing) ? FactoryManager.ItemBasePool.GetItem(saveModel.ItemProcessing) : ItemBase.ItemBaseNull;
                CurrentFuelBurnTime = saveModel.CurrentFuelBurnTime;
                CurrentResourceConversionTime = saveModel.CurrentResourceConversionTime;
                OnProgress = saveModel.OnProgress;
            }
        }

        public ConversionSaveModelComponent GetSaveModel()
        {
            var result = new ConversionSaveModelComponent();

            // No item is saved as null, which the constructor turns back into ItemBaseNull.
            result.ItemFuel = !ReferenceEquals(ItemFuel, ItemBase.ItemBaseNull) ? ItemFuel.Names[0] : null;
            result.ItemProcessing = !ReferenceEquals(ItemProcessing, ItemBase.ItemBaseNull) ? ItemProcessing.Names[0] : null;

            result.CurrentFuelBurnTime = CurrentFuelBurnTime;

            result.CurrentResourceConversionTime = CurrentResourceConversionTime;

            result.OnProgress = OnProgress;

            return result;
        }
    }
}
