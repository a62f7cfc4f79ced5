/*
 * Combines a switch save model and a consumer save model into one envelope, each nested as its own
 * full envelope under "switch" and "consumer".
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.Electricity {
    public class ElectricSwitchableConsumerSaveModel : BaseSceneSaveModel {
        public ElectricSwitchableConsumerSaveModel() {
            SaveModelType = SaveModelType.SwitchableConsumer;
        }

        public sealed override SaveModelType SaveModelType { get; protected set; }
        public ElectricSwitchSaveModel ElectricSwitchSaveModel;
        public ElectricConsumerSaveModel ElectricConsumerSaveModel;


        /// <summary>
        /// Both parts must be set, for example by FillDefaultSave or Deserialize, or the
        /// SerializeToJson calls here throw NullReferenceException.
        /// </summary>
        public override JSONObject SerializeToJson() {
            var json = new JSONObject();
            json.AddField("type", this.SaveModelType.ToString());
            var dataJson = new JSONObject();
            dataJson.AddField("switch", ElectricSwitchSaveModel.SerializeToJson());
            dataJson.AddField("consumer", ElectricConsumerSaveModel.SerializeToJson());
            json.AddField("data", dataJson);
            return json;
        }

        /// <summary>
        /// Builds the concrete part types directly instead of through the factory, ignoring the
        /// nested "type" fields, and passes each part its nested "data" object.
        /// </summary>
        public override void Deserialize(JSONObject json) {
            ElectricSwitchSaveModel = new ElectricSwitchSaveModel();
            ElectricSwitchSaveModel.Deserialize(json["switch"]["data"]);

            ElectricConsumerSaveModel = new ElectricConsumerSaveModel();
            ElectricConsumerSaveModel.Deserialize(json["consumer"]["data"]);
        }

        /// <summary>
        /// Defaults for a new object: the switch is off with ECU ID "none" and an empty line ID,
        /// and the consumer has an empty switch ID and no lamp.
        /// </summary>
        public void FillDefaultSave() {
            ElectricSwitchSaveModel =  new ElectricSwitchSaveModel();
            ElectricSwitchSaveModel.EcuId = "none";
            ElectricSwitchSaveModel.State = false;
            ElectricSwitchSaveModel.LinedId = string.Empty;

            ElectricConsumerSaveModel = new ElectricConsumerSaveModel();
            ElectricConsumerSaveModel.SwitchId = string.Empty;

        }
    }
}
