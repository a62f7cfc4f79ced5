/*
 * Environment object save model: the common component save fields plus the world id that
 * EnviromentDataSaveModel uses as its dictionary key.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels
{
    public class EnviromentSaveModel : NewSaveSystem.BaseComponentsSaveModel
    {
        public static string StringName = "enviroment_object_save_model";
        public string EnviromentWorldId;

        public EnviromentSaveModel()
        {
            MainComponentType = StringName;
        }
        
        public EnviromentSaveModel(JSONObject jsonObject) : base(jsonObject)
        {
            // A missing id loads as an empty string.
            EnviromentWorldId = MyJsonHelper.GetStringField(jsonObject, "enviroment_world_id", string.Empty);
        }

        public override JSONObject GetSerializedJson()
        {
            var json = base.GetSerializedJson();
            json.AddField("enviroment_world_id", EnviromentWorldId);
            return json;
        }
    }
}
