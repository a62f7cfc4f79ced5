/*
 * Holds the saved state of a conversion process: fuel and processed item identifiers, burn and
 * conversion timers, a progress flag, a save timestamp and an optional inventory list.
 * RestoreFromJson reads each value through MyJsonHelper, and GetSerializedJson writes them under
 * the same keys into a new JSONObject instead of starting from the base component serialization.
 */
using System;
using Assets.Scripts.Tools.WorkWithFiles;
namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes {
    public class ConversionSaveModelComponent : ComponentOfSaveModel {

        public static string StringName = "conversion_data";

        public string ItemFuel;
        public string ItemProcessing;
        public float CurrentFuelBurnTime;
        public float CurrentResourceConversionTime;
        public bool OnProgress;
        public string SaveTime;
        public InventoryBaseListSaveModel InventoryList;

        public ConversionSaveModelComponent() {
            ComponentType = StringName;
        }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            ItemFuel = MyJsonHelper.GetStringField(componentJson, "ItemFuel");
            ItemProcessing = MyJsonHelper.GetStringField(componentJson, "ItemProcessing");
            CurrentFuelBurnTime = MyJsonHelper.GetFloatField(componentJson, "CurrentFuelBurnTime");
            CurrentResourceConversionTime = MyJsonHelper.GetFloatField(componentJson, "CurrentResourceConversionTime");
            OnProgress = MyJsonHelper.GetBoolField(componentJson, "OnProgress");
            SaveTime = MyJsonHelper.GetStringField(componentJson, "SaveTime");
            // The inventory list is rebuilt only when the key exists and is not JSON null,
            // matching the null check on save.
            if(componentJson.HasField("InventoryList") && !componentJson["InventoryList"].IsNull)
                InventoryList = new InventoryBaseListSaveModel(componentJson["InventoryList"]);
        }

        public override JSONObject GetSerializedJson()
        {
            var jsonNewMineralDrill = new JSONObject();
            jsonNewMineralDrill.AddField("ItemFuel", ItemFuel);
            jsonNewMineralDrill.AddField("ItemProcessing", ItemProcessing);
            jsonNewMineralDrill.AddField("CurrentFuelBurnTime", CurrentFuelBurnTime);
            jsonNewMineralDrill.AddField("CurrentResourceConversionTime", CurrentResourceConversionTime);
            jsonNewMineralDrill.AddField("OnProgress", OnProgress);
            // The value written is the current local time at serialization in round-trip "o"
            // format; the SaveTime field itself is not what gets saved.
            jsonNewMineralDrill.AddField("SaveTime", DateTime.Now.ToString("o"));
            // When InventoryList is null the key is left out, and a later restore then leaves the
            // field unset.
            if (InventoryList != null)
                jsonNewMineralDrill.AddField("InventoryList", InventoryList.GetSerializedJson());
            return jsonNewMineralDrill;
        }
    }
}
