/*
 * Saves a door as a component save model with its world id, open flag and password added as
 * top-level fields after the base header and components.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    public class DoorSaveModel : BaseComponentsSaveModel
    {
        public static string StringName = "door_save_model";

        public DoorSaveModel()
        {
            this.MainComponentType = StringName;
        }

        /// <summary>
        /// The base constructor runs first and restores the header and components from this same
        /// object; the door fields are then read from its top level.
        /// </summary>
        public DoorSaveModel(JSONObject jsonObject) : base(jsonObject)
        {
            WorldId = MyJsonHelper.GetStringField(jsonObject, "world_id");
            IsOpen = MyJsonHelper.GetBoolField(jsonObject, "is_open");
            Password = MyJsonHelper.GetStringField(jsonObject, "password");
        }

        public string WorldId { get; set; }

        public bool IsOpen { get; set; }

        public string Password { get; set; }

        public override JSONObject GetSerializedJson()
        {
            var baseJson = base.GetSerializedJson();
            baseJson.AddField("world_id", WorldId);
            baseJson.AddField("is_open", IsOpen);
            baseJson.AddField("password", Password);
            
            return baseJson;
        }
    }
}
