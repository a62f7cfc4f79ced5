/*
 * Holds the state of one item conversion (fuel item, produced item, active recipe, burn and
 * conversion timers, progress flag) and maps it to and from ConversionSaveModelComponent. Without
 * a save model the constructor builds an empty state. With one, it restores items by name from
 * FactoryManager.ItemBasePool and the recipe from ModelsManager.ModelsData. GetSaveModel writes
 * the names back.
 */
using Controllers.MainManagers;
using Models.Items;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;

namespace Models.Interactive
{
    public class ItemProcessStatus
    {
        public ItemBase ItemFuel;
        public ItemBase MainItemProcessing;

        public ConversionRecipe CurrentRecipe;

        public int FullSkipPrice;
        public int SkipPrice;

        public float FullFuelBurnTime;
        public float CurrentFuelBurnTime;

        public float FullResourceConversionTime;
        public float CurrentResourceConversionTime;

        public bool OnProgress;

        public ItemProcessStatus(ConversionSaveModelComponent saveModel = null)
        {
            if (saveModel == null)
            {
                ItemFuel = ItemBase.ItemBaseNull;
                MainItemProcessing = ItemBase.ItemBaseNull;

                CurrentFuelBurnTime = 0f;
                CurrentResourceConversionTime = 0f;
                OnProgress = false;

                return;
            }

            // An empty fuel name maps to the ItemBaseNull sentinel rather than null, and
            // GetSaveModel tests against that same sentinel.
            ItemFuel = (!string.IsNullOrEmpty(saveModel.ItemFuel)) ? FactoryManager.ItemBasePool.GetItem(saveModel.ItemFuel) : ItemBase.ItemBaseNull;
            // The recipe must be resolved first, because GetMainItemProcessing reads
            // CurrentRecipe; when a recipe is found, its result item wins over the saved item
            // name.
            CurrentRecipe = GetRecipe(saveModel.ItemProcessingRecipe, saveModel.ItemProcessing);
            MainItemProcessing = GetMainItemProcessing(saveModel.ItemProcessing);
            CurrentFuelBurnTime = saveModel.CurrentFuelBurnTime;
            CurrentResourceConversionTime = saveModel.CurrentResourceConversionTime;
            OnProgress = saveModel.OnProgress;
        }

        /// <summary>
        /// Called with no argument, CurrentRecipe becomes null and, since no saved name is passed
        /// on, MainItemProcessing becomes ItemBaseNull.
        /// </summary>
        public void SetConversionRecipe(ConversionRecipe recipe = null)
        {
            CurrentRecipe = recipe;
            MainItemProcessing = GetMainItemProcessing();
        }

        public ConversionSaveModelComponent GetSaveModel()
        {
            // Each item is saved by its first name, and sentinel or null values become null;
            // SaveTime uses the round-trip "o" format of local time.
            var result = new ConversionSaveModelComponent
            {
                ItemFuel = ItemFuel != ItemBase.ItemBaseNull ? ItemFuel.Names[0] : null,
                ItemProcessing = MainItemProcessing != ItemBase.ItemBaseNull ? MainItemProcessing.Names[0] : null,
                ItemProcessingRecipe = CurrentRecipe != null ? CurrentRecipe.Name : null,
                CurrentFuelBurnTime = CurrentFuelBurnTime,
                CurrentResourceConversionTime = CurrentResourceConversionTime,
                OnProgress = OnProgress,
                SaveTime = System.DateTime.Now.ToString("o"),
            };

            return result;
        }

        private ConversionRecipe GetRecipe(string recipeName, string mainItemProcessingName)
        {
            if (!string.IsNullOrEmpty(recipeName) && ModelsManager.ModelsData.ConversionRecipe.ContainsKey(recipeName))
            {
                return ModelsManager.ModelsData.ConversionRecipe[recipeName];
            }
            
            // Falls back to using the item name as a recipe key: an empty recipe name with item
            // "X" returns the recipe stored under "X", if any.
            if (!string.IsNullOrEmpty(mainItemProcessingName) && ModelsManager.ModelsData.ConversionRecipe.ContainsKey(mainItemProcessingName))
            {
                return ModelsManager.ModelsData.ConversionRecipe[mainItemProcessingName];
            }

            return null;
        }

        private ItemBase GetMainItemProcessing(string mainItemProcessingSaveModelName = null)
        {
            if (CurrentRecipe != null)
            {
                // Returns on the first enumerated result item; an empty ResultItems falls through
                // to the saved name.
                foreach (var itemKey in CurrentRecipe.ResultItems)
                {
                    return FactoryManager.ItemBasePool.GetItem(itemKey.Key);
                }
            }

            if (!string.IsNullOrEmpty(mainItemProcessingSaveModelName))
            {
                return FactoryManager.ItemBasePool.GetItem(mainItemProcessingSaveModelName);
            }

            return ItemBase.ItemBaseNull;
        }
    }
}
