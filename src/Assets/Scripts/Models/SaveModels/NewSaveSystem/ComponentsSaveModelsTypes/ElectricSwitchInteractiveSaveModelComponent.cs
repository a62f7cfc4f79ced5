/*
 * Carries no data, like the home lamp marker: restore reads nothing and save returns an empty
 * object. ComponentType is the only information that lets the factory recreate it.
 */
namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class ElectricSwitchInteractiveSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "electric_switch_interactive_data";

        public ElectricSwitchInteractiveSaveModelComponent()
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
