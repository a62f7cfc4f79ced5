/*
 * Saves a fuel tank's control unit link, its fuel amount and the inventory slot that holds a fuel
 * cell. On load the slot is rebuilt from the "FuelCellSlot" object. On save it is written back
 * through its own serializer.
 */
using Assets.Scripts.Tools.WorkWithFiles;
namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes {
    public class FuelTankSaveModelComponent : ComponentOfSaveModel {

        public static string StringName = "electric_fuel_tank_data";
        
        public FuelTankSaveModelComponent() {
            ComponentType = StringName;
        }

        public string EcuId { get; set; }
        
        public float CurrentFuelAmount { get; set; }

        public InventorySlotSaveModel FuelCellSlot;

        public override void RestoreFromJson(JSONObject componentJson)
        {
            EcuId = MyJsonHelper.GetStringField(componentJson, "ecu_id");
            // The property name and the "fuel_amount" key differ, so renaming one does not change
            // the other.
            CurrentFuelAmount = MyJsonHelper.GetFloatField(componentJson, "fuel_amount");
            FuelCellSlot = new InventorySlotSaveModel(MyJsonHelper.GetJsonObjField(componentJson, "FuelCellSlot"));
        }

        public override JSONObject GetSerializedJson()
        {
            var jsonConsumer = new JSONObject();
            jsonConsumer.AddField("ecu_id", EcuId);
            jsonConsumer.AddField("fuel_amount", CurrentFuelAmount);
            jsonConsumer.AddField("FuelCellSlot", FuelCellSlot.GetSerializedJson());
            return jsonConsumer;
        }
    }
}
