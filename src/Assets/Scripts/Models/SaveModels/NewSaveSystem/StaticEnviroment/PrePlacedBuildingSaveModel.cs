/*
 * Extends BaseComponentsSaveModel with one building_id string. The JSON constructor reads it after
 * the base constructor has run, and saving appends it to the base JSON. The parameterless
 * constructor only sets MainComponentType.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    public class PrePlacedBuildingSaveModel : BaseComponentsSaveModel
    {
        public static string StringName = "preplaced_building_save_model";
        
        public string BuildingId;

        public PrePlacedBuildingSaveModel()
        {
            MainComponentType = StringName;
        }

        public PrePlacedBuildingSaveModel(JSONObject jsonObject) : base(jsonObject)
        {
            BuildingId = MyJsonHelper.GetStringField(jsonObject, "building_id", string.Empty);
        }
        
        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = base.GetSerializedJson(); 
            compJson.AddField("building_id", BuildingId);
            return compJson;
        }
    }
}
