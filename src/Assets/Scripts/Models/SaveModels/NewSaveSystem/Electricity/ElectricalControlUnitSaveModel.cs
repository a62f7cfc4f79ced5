/*
 * Saves a control unit's ID, integer state and current power consumption inside a type-and-data
 * envelope; Deserialize reads the same keys from the inner data object.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.Electricity {
    public class ElectricalControlUnitSaveModel : BaseSceneSaveModel {
        public ElectricalControlUnitSaveModel() {
            SaveModelType = SaveModelType.ElectricalControlUnit;
        }

        public sealed override SaveModelType SaveModelType { get; protected set; }
        public string Id { get; set; }
        public int State { get; set; }
        public  float CurrentPowerConsumption { get; set; }
      

        public override JSONObject SerializeToJson() {
            var json = new JSONObject();
            var dataJson = new JSONObject();
            json.AddField("type", this.SaveModelType.ToString());
           
            dataJson.AddField("id", Id);
            dataJson.AddField("state", State);
            // The key is spelled "cur_power_consumption", and Deserialize must read the same
            // spelling.
            dataJson.AddField("cur_power_consumption", CurrentPowerConsumption);
            json.AddField("data", dataJson);
            
            return json;
        }

        public override void Deserialize(JSONObject json) {
            Id = json.GetStringField("id");
            // State is kept as an int, so it is written and read as a number, not a name.
            State = json.GetIntField("state");
            CurrentPowerConsumption = json.GetFloatField("cur_power_consumption");
        }
    }
}
