/*
 * Saves an electric generator's link to its control unit as one "ecu_id" string, read and written
 * under the same key.
 */
using Assets.Scripts.Tools.WorkWithFiles;
namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes {
    public class ElectricGeneratorSaveModelComponent : ComponentOfSaveModel {

        public static string StringName = "electric_generator_data";

        public ElectricGeneratorSaveModelComponent() {
            ComponentType = StringName;
        }

        /// <summary>
        /// Holds the id string as read; no other generator state is saved.
        /// </summary>
        public string EcuId { get; set; }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            EcuId = MyJsonHelper.GetStringField(componentJson, "ecu_id");
        }

        public override JSONObject GetSerializedJson()
        {
            var jsonConsumer = new JSONObject();
            jsonConsumer.AddField("ecu_id", EcuId);
            return jsonConsumer;
        }
    }
}
