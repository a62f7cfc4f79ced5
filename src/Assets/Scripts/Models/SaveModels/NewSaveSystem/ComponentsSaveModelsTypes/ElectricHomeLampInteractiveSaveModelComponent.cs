/*
 * Marks an object as a home lamp interactive that has no state of its own. Restoring ignores the
 * JSON and saving yields an empty object, so only ComponentType, set in the constructor, lets the
 * factory recreate it.
 */
namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class ElectricHomeLampInteractiveSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "electric_home_lamp_interactive_data";

        public ElectricHomeLampInteractiveSaveModelComponent()
        {
            ComponentType = StringName;
        }

        public override void RestoreFromJson(JSONObject componentJson)
        {}

        public override JSONObject GetSerializedJson()
        {
            return new JSONObject();
        }
    }
}
