/*
 * Saves a fuel tank's ECU link, fuel amount and optional inventory list inside a type-and-data
 * envelope; Deserialize reads them from the inner data object.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.Electricity {
    public class FuelTankSaveModel : BaseSceneSaveModel {
        public FuelTankSaveModel() {
            SaveModelType = SaveModelType.FuelTank;
        }

        public sealed override SaveModelType SaveModelType { get; protected set; }
        public string EcuId { get; set; }
        public float CurrentFuelAmount { get; set; }
        public InventoryBaseListSaveModel InventorySaveModel { get; set; }

        public override JSONObject SerializeToJson() {
            var json = new JSONObject();
            json.AddField("type", this.SaveModelType.ToString());
            var dataJson = new JSONObject();
            dataJson.AddField("ecu_id", EcuId);
            dataJson.AddField("fuel_amount", CurrentFuelAmount);
            // The inventory is left out when null, and it is stored under "InventoryList", unlike
            // the snake_case keys beside it.
            if (InventorySaveModel != null) {
                dataJson.AddField("InventoryList", InventorySaveModel.GetSerializedJson());
            }

            json.AddField("data", dataJson);
            return json;
        }

        public override void Deserialize(JSONObject json) {
            EcuId = json.GetStringField("ecu_id");
            CurrentFuelAmount = json.GetFloatField("fuel_amount");
            // Loads the inventory only when the key exists and isn't JSON null; otherwise
            // InventorySaveModel keeps its current value, which is null on a new instance.
            if (json.HasField("InventoryList") && !json["InventoryList"].IsNull) {
                InventorySaveModel = new InventoryBaseListSaveModel(json["InventoryList"]);
            }
        }
    }
}
