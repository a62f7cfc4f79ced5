/*
 * Saves a lamp's Color under "color" inside a type-and-data envelope; MyJsonHelper both writes and
 * reads the color, so the two sides share one layout.
 */
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels.NewSaveSystem.Electricity {
    public class RgbLampSaveModel : BaseSceneSaveModel {
        public RgbLampSaveModel() {
            SaveModelType = SaveModelType.RgbLampSaveModel;
        }

        public sealed override SaveModelType SaveModelType { get; protected set; }

        public Color LampColor { get; set; }

        public override JSONObject SerializeToJson() {
            var json = new JSONObject();
            json.AddField("type", this.SaveModelType.ToString());
            var dataJson = new JSONObject();

            MyJsonHelper.AddColor(dataJson, LampColor, "color");
            json.AddField("data", dataJson);

            return json;
        }

        public override void Deserialize(JSONObject json) {
            LampColor = MyJsonHelper.GetColorField(json, "color");
        }
    }
}
