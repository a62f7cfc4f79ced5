/*
 * Persists a generator's link to a control unit as one ecu_id string, the same key that the switch
 * and fuel tank components use for their EcuId.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class ElectricGeneratorSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "electric_generator_data";

        public ElectricGeneratorSaveModelComponent()
        {
            ComponentType = StringName;
        }

        public string EcuId { get; set; }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            // Reads back the key written below, with string.Empty as the fallback.
            EcuId = MyJsonHelper.GetStringField(componentJson, "ecu_id", string.Empty);
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = new JSONObject();
            compJson.AddField("ecu_id", EcuId);
            return compJson;
        }
    }
}
