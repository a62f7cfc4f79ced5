/*
 * Saves a control unit's id, integer state and current power consumption under "id", "state" and
 * "cur_power_consumption", and restore reads them back in the same form.
 */
using Assets.Scripts.Tools.WorkWithFiles;
namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes {
    public class ElectricalControlUnitSaveModelComponent : ComponentOfSaveModel {

        public static string StringName = "electrical_control_unit_data";

        public ElectricalControlUnitSaveModelComponent() {
            ComponentType = StringName;
        }

        public string Id { get; set; }

        /// <summary>
        /// Kept as a plain integer in the save, so its meaning comes from the code that assigns it;
        /// restore returns the stored number.
        /// </summary>
        public int State { get; set; }

        public float CurrentPowerConsumption { get; set; }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            Id = MyJsonHelper.GetStringField(componentJson, "id");
            State = MyJsonHelper.GetIntField(componentJson, "state");
            CurrentPowerConsumption = MyJsonHelper.GetFloatField(componentJson, "cur_power_consumption");
        }

        public override JSONObject GetSerializedJson()
        {
            var jsonSwitch = new JSONObject();
            jsonSwitch.AddField("id", Id);
            jsonSwitch.AddField("state", State);
            jsonSwitch.AddField("cur_power_consumption", CurrentPowerConsumption);
            return jsonSwitch;
        }
    }
}
