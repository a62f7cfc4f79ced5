/*
 * Stores a switch's line, its boolean state and its control unit link as three flat fields,
 * line_id, state and ecu_id, written and read under the same keys.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class ElectricSwitchSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "electric_switch_data";

        public ElectricSwitchSaveModelComponent()
        {
            ComponentType = StringName;
        }

        public string LineId { get; set; }
        public bool State { get; set; }
        public string EcuId { get; set; }

        /// <summary>
        /// The fallbacks are string.Empty for both ids and false for state. The order of the reads
        /// does not matter, because each value is looked up by its key.
        /// </summary>
        public override void RestoreFromJson(JSONObject componentJson)
        {
            LineId = MyJsonHelper.GetStringField(componentJson, "line_id", string.Empty);
            State = MyJsonHelper.GetBoolField(componentJson, "state", false);
            EcuId = MyJsonHelper.GetStringField(componentJson, "ecu_id", string.Empty);
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = new JSONObject();
            compJson.AddField("line_id", LineId);
            compJson.AddField("state", State);
            compJson.AddField("ecu_id", EcuId);
            return compJson;
        }
    }
}
