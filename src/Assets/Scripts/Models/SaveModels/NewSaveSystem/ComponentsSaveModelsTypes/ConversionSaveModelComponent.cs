/*
 * Holds the state of a conversion process and moves it to and from JSON: the fuel item, the item
 * being processed and its recipe, two progress timers, a running flag, a save timestamp and an
 * optional inventory list. RestoreFromJson reads each value under the same key that
 * GetSerializedJson writes, so a written object can be read back. The inventory list travels as a
 * nested JSON object and is written only when it is non-null.
 */
using System;
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class ConversionSaveModelComponent : ComponentOfSaveModel
    {
        /// <summary>
        /// Tag that the constructor stores in ComponentType to mark this kind of component.
        /// </summary>
        public static string StringName = "conversion_data";

        public string ItemFuel;
        public string ItemProcessing;
        public string ItemProcessingRecipe;
        public float CurrentFuelBurnTime;
        public float CurrentResourceConversionTime;
        public bool OnProgress;
        public string SaveTime;
        public InventoryBaseListSaveModel InventoryList;

        public ConversionSaveModelComponent()
        {
            ComponentType = StringName;
        }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            ItemFuel = MyJsonHelper.GetStringField(componentJson, "ItemFuel", string.Empty);
            ItemProcessing = MyJsonHelper.GetStringField(componentJson, "ItemProcessing", string.Empty);
            
            ItemProcessingRecipe = MyJsonHelper.GetStringField(componentJson, "ItemProcessingRecipe", string.Empty);
            
            CurrentFuelBurnTime = MyJsonHelper.GetFloatField(componentJson, "CurrentFuelBurnTime", 0);
            CurrentResourceConversionTime = MyJsonHelper.GetFloatField(componentJson, "CurrentResourceConversionTime", 0);
            OnProgress = MyJsonHelper.GetBoolField(componentJson, "OnProgress", false);
            SaveTime = MyJsonHelper.GetStringField(componentJson, "SaveTime", string.Empty);

            // A missing or empty stored time is replaced with the current local time in round-trip
            // "o" format, so SaveTime is never empty after a restore.
            if (string.IsNullOrEmpty(SaveTime))
            {
                SaveTime = DateTime.Now.ToString("o");
            }

            // The list is built only when the key exists and its value is not JSON null; otherwise
            // InventoryList keeps its current value.
            if (componentJson.HasField("InventoryList"))
            {
                if (!componentJson["InventoryList"].IsNull)
                {
                    InventoryList = new InventoryBaseListSaveModel(componentJson["InventoryList"]);
                }
            }
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = new JSONObject();
            compJson.AddField("ItemFuel", ItemFuel);
            compJson.AddField("ItemProcessing", ItemProcessing);
            compJson.AddField("ItemProcessingRecipe", ItemProcessingRecipe);
            compJson.AddField("CurrentFuelBurnTime", CurrentFuelBurnTime);
            compJson.AddField("CurrentResourceConversionTime", CurrentResourceConversionTime);
            compJson.AddField("OnProgress", OnProgress);
            compJson.AddField("SaveTime", SaveTime);
            if (InventoryList != null)
            {
                compJson.AddField("InventoryList", InventoryList.GetSerializedJson());
            }

            return compJson;
        }
    }
}
