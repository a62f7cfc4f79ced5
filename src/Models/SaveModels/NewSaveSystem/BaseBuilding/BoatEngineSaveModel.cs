/*
 * Boat engine component stored inside a component save model. It holds a repair slot, the engine
 * condition and the fuel amount.
 */
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels.BoatsSaveModels
{
    public class BoatEngineSaveModel : NewSaveSystem.ComponentOfSaveModel
    {
        public static string StringName = "boat_engine_save_model";
        public InventorySlotSaveModel RepairSlotSaveModel;
        public float EngineCondition;
        public float EngineFuelAmount;

        public BoatEngineSaveModel()
        {
            // Written as the component's "type", which BaseComponentsSaveModel passes to
            // ComponentSaveModelFactory on load.
            ComponentType = StringName;
        }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            // Called by BaseComponentsSaveModel with the component's "body" object. All three
            // fields must be present.
            RepairSlotSaveModel = new InventorySlotSaveModel(componentJson["RepairSlot"]);
            EngineCondition = componentJson["EngineCondition"].n;
            EngineFuelAmount = componentJson["EngineFuelAmount"].n;
        }

        public override JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            // RepairSlotSaveModel must be set before saving.
            json.AddField("RepairSlot", RepairSlotSaveModel.GetSerializedJson());
            json.AddField("EngineCondition", EngineCondition);
            json.AddField("EngineFuelAmount", EngineFuelAmount);
            return json;
        }
    }
}
