/*
 * Saves a pre-placed building as a component save model plus one top-level "building_id" string.
 * The string is added after the base header and components on save and read from the same object
 * on load.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    public class PrePlacedBuildingSaveModel : BaseComponentsSaveModel
    {
        public static string StringName = "preplaced_building_save_model";

        public string BuildingId;

        public PrePlacedBuildingSaveModel()
        {
            this.MainComponentType = StringName;
        }

        public PrePlacedBuildingSaveModel(JSONObject jsonObject) : base(jsonObject)
        {
            BuildingId = MyJsonHelper.GetStringField(jsonObject, "building_id");
        }

        public override JSONObject GetSerializedJson()
        {
            var baseJson = base.GetSerializedJson();
            baseJson.AddField("building_id", BuildingId);
            return baseJson;
        }
    }
}
