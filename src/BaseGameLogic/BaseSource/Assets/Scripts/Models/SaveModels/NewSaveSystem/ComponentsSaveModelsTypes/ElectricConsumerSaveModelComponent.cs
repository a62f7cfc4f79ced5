/*
 * Saves which switch an electric consumer is linked to, as a single "switch_id" string read and
 * written under the same key.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class ElectricConsumerSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "electric_consumer_data";

        public ElectricConsumerSaveModelComponent()
        {
            ComponentType = StringName;
        }

        /// <summary>
        /// The switch id string is the only consumer state that goes into the save.
        /// </summary>
        public string SwitchId { get; set; }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            SwitchId = MyJsonHelper.GetStringField(componentJson, "switch_id");
        }

        public override JSONObject GetSerializedJson()
        {
            var jsonConsumer = new JSONObject();
            jsonConsumer.AddField("switch_id", SwitchId);
            return jsonConsumer;
        }
    }
}
