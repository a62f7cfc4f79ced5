/*
 * Saves a gas tank's single fuel slot as a component tagged "gas_tank_save_model".
 */
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;

namespace Models.SaveModels.TechSaveModels
{
    public class GasTankSaveModel : ComponentOfSaveModel
    {
        public static string StringName = "gas_tank_save_model";
        public InventorySlotSaveModel GasolineSlotSaveModel;

        public GasTankSaveModel()
        {
            ComponentType = StringName;
        }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            // The slot field is named GasolineSlotSaveModel, but its JSON key is "FuelSlot", used
            // on both read and write.
            GasolineSlotSaveModel = new InventorySlotSaveModel(componentJson["FuelSlot"]);
        }

        public override JSONObject GetSerializedJson()
        {
            var resultJson = new JSONObject();
            // GasolineSlotSaveModel must be assigned first, either by RestoreFromJson or by the
            // caller.
            resultJson.AddField("FuelSlot", GasolineSlotSaveModel.GetSerializedJson());
            return resultJson;
        }
    }
}
