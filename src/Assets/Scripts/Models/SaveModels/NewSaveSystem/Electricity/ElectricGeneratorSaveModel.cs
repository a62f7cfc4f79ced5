/*
 * Saves a generator as an envelope whose data holds only its ecu_id; Deserialize takes the inner
 * data object and reads the same key back into EcuId.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.Electricity {
    public class ElectricGeneratorSaveModel : BaseSceneSaveModel {
        public ElectricGeneratorSaveModel() {
            SaveModelType = SaveModelType.Generator;
        }

        public sealed override SaveModelType SaveModelType { get; protected set; }
        public string EcuId { get; set; }

        public override JSONObject SerializeToJson() {
            var json = new JSONObject();
            json.AddField("type", this.SaveModelType.ToString());
            var dataJson = new JSONObject();
            dataJson.AddField("ecu_id", EcuId);
            json.AddField("data", dataJson);
            return json;
        }

        public override void Deserialize(JSONObject json) {
            EcuId = json.GetStringField("ecu_id");
        }
    }
}
