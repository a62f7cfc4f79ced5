/*
 * Saves a switch's line ID, on/off state and ECU ID inside a type-and-data envelope; Deserialize
 * reads the same three keys from the inner data object.
 */
using Tools.WorkWithFiles;
using UnityEngine;
namespace Models.SaveModels.NewSaveSystem.Electricity
{
    public class ElectricSwitchSaveModel : BaseSceneSaveModel
    {
        public ElectricSwitchSaveModel()
        {
            SaveModelType = SaveModelType.ElectricSwitch;
        }

        public sealed override SaveModelType SaveModelType { get; protected set; }
        public string LinedId { get; set; }
        public bool State { get; set; }
        public string EcuId { get; set; }

        public override JSONObject SerializeToJson()
        {
            var json =  new JSONObject();
            json.AddField("type", this.SaveModelType.ToString());

            var childJson = new JSONObject();
            // LinedId is stored under "line_id", and the read in Deserialize must keep using this
            // key name.
            childJson.AddField("line_id", LinedId);
            childJson.AddField("state", State);
            childJson.AddField("ecu_id", EcuId);
            
            json.AddField("data", childJson);
            return json;
        }

        public override void Deserialize(JSONObject json)
        {
            LinedId = json.GetStringField("line_id");
            // The bool is read through MyJsonHelper to match the bool value written by AddField in
            // SerializeToJson.
            State = MyJsonHelper.GetBoolField(json, "state");
            EcuId = json.GetStringField("ecu_id");
        }
    }
}
