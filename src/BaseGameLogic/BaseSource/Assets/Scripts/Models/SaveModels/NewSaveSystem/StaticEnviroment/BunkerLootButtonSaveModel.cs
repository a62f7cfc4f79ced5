/*
 * Saves a bunker loot button's world id, reset interval in hours and last press time on top of the
 * base component JSON, under snake_case keys that the JSON constructor reads back.
 */
using System;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    public class BunkerLootButtonSaveModel : BaseComponentsSaveModel
    {
        public static string StringName = "bunker_loot_button_save_model";

        public BunkerLootButtonSaveModel()
        {
            // Only the parameterless constructor assigns MainComponentType in this class.
            this.MainComponentType = StringName;
        }

        /// <summary>
        /// The base constructor handles the shared fields first; last_pressed_time is then parsed
        /// from the round-trip string written by GetSerializedJson.
        /// </summary>
        public BunkerLootButtonSaveModel(JSONObject jsonObject) : base(jsonObject)
        {
            WorldId = MyJsonHelper.GetStringField(jsonObject, "world_id");
            HoursToReset = MyJsonHelper.GetIntField(jsonObject, "hours_to_reset");
            LastPressedTime = Convert.ToDateTime(jsonObject["last_pressed_time"].str);
        }

        public string WorldId { get; set; }

        public int HoursToReset { get; set; }

        public DateTime LastPressedTime { get; set; }

        public override JSONObject GetSerializedJson()
        {
            var baseJson = base.GetSerializedJson();
            baseJson.AddField("world_id", WorldId);
            baseJson.AddField("hours_to_reset", HoursToReset);
            baseJson.AddField("last_pressed_time", LastPressedTime.ToString("o"));
            return baseJson;
        }
    }
}
