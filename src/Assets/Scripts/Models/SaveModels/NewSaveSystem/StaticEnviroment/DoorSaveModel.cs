/*
 * Saves a door's world id, open state and password on top of what BaseComponentsSaveModel writes.
 * The JSON constructor runs the base constructor first and then reads the three fields, with
 * fallbacks of string.Empty, false and string.Empty. GetSerializedJson takes the base JSON and
 * appends the same three keys, so saving and loading stay symmetric.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    public class DoorSaveModel : BaseComponentsSaveModel
    {
        public static string StringName = "door_save_model";
        
        public DoorSaveModel()
        {
            MainComponentType = StringName;
        }
        
        public DoorSaveModel(JSONObject jsonObject) : base(jsonObject)
        {
            WorldId = MyJsonHelper.GetStringField(jsonObject, "world_id", string.Empty);
            IsOpen = MyJsonHelper.GetBoolField(jsonObject, "is_open", false);
            Password = MyJsonHelper.GetStringField(jsonObject, "password", string.Empty);
        }
        
        public string WorldId { get; set; }
        
        public bool IsOpen { get; set; }

        public string Password { get; set; }

        public override JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = base.GetSerializedJson();
            jsonObject.AddField("world_id", WorldId);
            jsonObject.AddField("is_open", IsOpen);
            jsonObject.AddField("password", Password);
            return jsonObject;
        }
    }
}
