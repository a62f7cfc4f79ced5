/*
 * Saves an electric switch as three flat fields: the line it belongs to, its boolean state and the
 * control unit it is tied to.
 */
using Assets.Scripts.Tools.WorkWithFiles;
namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes {
    public class ElectricSwitchSaveModelComponent : ComponentOfSaveModel {

        public static string StringName = "electric_switch_data";

        public ElectricSwitchSaveModelComponent() {
            ComponentType = StringName;
        }

        /// <summary>
        /// Stored under the JSON key "line_id". Restore and save must use the same text, so keep
        /// the property and the key in step if either is renamed.
        /// </summary>
        public string LinedId { get; set; }

        public bool State { get; set; }
        
        public string EcuId { get; set; }
        
        public override void RestoreFromJson(JSONObject componentJson)
        {
            LinedId = MyJsonHelper.GetStringField(componentJson, "line_id");
            State = MyJsonHelper.GetBoolField(componentJson, "state");
            EcuId = MyJsonHelper.GetStringField(componentJson, "ecu_id");
        }

        public override JSONObject GetSerializedJson()
        {
            var jsonSwitch = new JSONObject();
            jsonSwitch.AddField("line_id", LinedId);
            jsonSwitch.AddField("state", State);
            jsonSwitch.AddField("ecu_id", EcuId);
            return jsonSwitch;
        }
    }
}
