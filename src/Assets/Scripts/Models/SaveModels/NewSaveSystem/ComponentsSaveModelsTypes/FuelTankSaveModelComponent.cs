/*
 * Saves a fuel tank's control unit link and the inventory slot that holds its fuel cell; the slot
 * is stored as a nested object under FuelCellSlot.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class FuelTankSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "electric_fuel_tank_data";

        public InventorySlotSaveModel FuelCellSlot;

        public FuelTankSaveModelComponent()
        {
            ComponentType = StringName;
        }

        public string EcuId { get; set; }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            EcuId = MyJsonHelper.GetStringField(componentJson, "ecu_id", string.Empty);
            // A new InventorySlotSaveModel is built on every restore, replacing any earlier slot
            // object.
            FuelCellSlot = new InventorySlotSaveModel(MyJsonHelper.GetJsonObjField(componentJson, "FuelCellSlot"));
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = new JSONObject();
            compJson.AddField("ecu_id", EcuId);
            // FuelCellSlot is null on a fresh instance, so it must be assigned or restored before
            // this call.
            compJson.AddField("FuelCellSlot", FuelCellSlot.GetSerializedJson());
            return compJson;
        }
    }
}
