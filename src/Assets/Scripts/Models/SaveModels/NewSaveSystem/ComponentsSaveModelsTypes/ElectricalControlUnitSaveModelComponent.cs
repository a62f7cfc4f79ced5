/*
 * Saves a control unit's id, an integer state and its current power consumption, and restores them
 * with fallbacks of string.Empty, 0 and 0.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class ElectricalControlUnitSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "electrical_control_unit_data";

        public ElectricalControlUnitSaveModelComponent()
        {
            ComponentType = StringName;
        }

        public string Id { get; set; }

        public int State { get; set; }

        /// <summary>
        /// Serialized under the shorter key cur_power_consumption rather than the property name.
        /// Both methods must keep using that same key, or saved values will read back as the
        /// fallback.
        /// </summary>
        public float CurrentPowerConsumption { get; set; }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            Id = MyJsonHelper.GetStringField(componentJson, "id", string.Empty);
            State = MyJsonHelper.GetIntField(componentJson, "state", 0);
            CurrentPowerConsumption = MyJsonHelper.GetFloatField(componentJson, "cur_power_consumption", 0);
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = new JSONObject();
            compJson.AddField("id", Id);
            compJson.AddField("state", State);
            compJson.AddField("cur_power_consumption", CurrentPowerConsumption);
            return compJson;
        }
    }
}
