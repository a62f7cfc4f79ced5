/*
 * Saves a consumer's linked switch ID and an optional nested lamp model as a type-and-data JSON
 * envelope, and on load rebuilds the nested model through the save model factory.
 */
using Models.SaveModels.NewSaveSystem.Electricity;
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.Electricity {
    public class ElectricConsumerSaveModel : BaseSceneSaveModel
    {
        public ElectricConsumerSaveModel()
        {
            SaveModelType = SaveModelType.ElectricConsumer;
        }

        public sealed override SaveModelType SaveModelType { get; protected set; }
        public BaseSceneSaveModel RgbLampSaveModel;
        public string SwitchId { get; set; }

        public override JSONObject SerializeToJson()
        {
            var json = new JSONObject();
            json.AddField("type", this.SaveModelType.ToString());
            var dataJson = new JSONObject();
            dataJson.AddField("switch_id", SwitchId);
            // The lamp is written only when set, as its own full envelope, so its type tag
            // survives the round trip.
            if (RgbLampSaveModel !=null)
            {
                dataJson.AddField("rgb_lamp", RgbLampSaveModel.SerializeToJson());
            }
            json.AddField("data", dataJson);

            return json;
        }

        /// <summary>
        /// Expects the inner data object; it reads the nested envelope's type to get a fresh model
        /// from the factory and feeds it the nested data, and without "rgb_lamp" the field keeps
        /// its current value.
        /// </summary>
        public override void Deserialize(JSONObject json)
        {
            SwitchId = json.GetStringField("switch_id");

            if (json.HasField("rgb_lamp"))
            {
                RgbLampSaveModel = FactoryManager.SaveModelFactory.GetSaveModel(json["rgb_lamp"]["type"].str);
                RgbLampSaveModel.Deserialize(json["rgb_lamp"]["data"]);
            }
        }
    }
}
