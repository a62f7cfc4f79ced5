/*
 * Save model for a bunker loot button. It records the world id, the number of hours until the
 * button resets and when it was last pressed, on top of the fields the base model reads and
 * writes.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    public class BunkerLootButtonSaveModel : BaseComponentsSaveModel
    {
        public static string StringName = "bunker_loot_button_save_model";

        public BunkerLootButtonSaveModel()
        {
            MainComponentType = StringName;
        }

        public BunkerLootButtonSaveModel(JSONObject jsonObject) : base(jsonObject)
        {
            WorldId = MyJsonHelper.GetStringField(jsonObject, "world_id", string.Empty);
            HoursToReset = MyJsonHelper.GetIntField(jsonObject, "hours_to_reset", 0);
            // Unlike the two fields above, this one is read directly with no default, and it is
            // parsed from the round-trip "o" string that GetSerializedJson writes.
            LastPressedTime = System.Convert.ToDateTime(jsonObject["last_pressed_time"].str);
        }

        public string WorldId { get; set; }
        
        public int HoursToReset { get; set; }
        
        public System.DateTime LastPressedTime { get; set; }

        public override JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = base.GetSerializedJson();
            jsonObject.AddField("world_id", WorldId);
            jsonObject.AddField("hours_to_reset", HoursToReset);
            jsonObject.AddField("last_pressed_time", LastPressedTime.ToString("o"));
            return jsonObject;
        }
    }
}
