/*
 * Persists which switch an electric consumer is tied to, as a single switch_id string.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class ElectricConsumerSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "electric_consumer_data";

        public ElectricConsumerSaveModelComponent()
        {
            ComponentType = StringName;
        }

        public string SwitchId { get; set; }
        
        public override void RestoreFromJson(JSONObject componentJson)
        {
            // string.Empty is passed as the fallback value for switch_id, the same key that
            // GetSerializedJson writes.
            SwitchId = MyJsonHelper.GetStringField(componentJson, "switch_id", string.Empty);
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = new JSONObject();
            compJson.AddField("switch_id", SwitchId);
            return compJson;
        }
    }
}
