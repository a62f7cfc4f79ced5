/*
 * Stores a loot point's world id, looted flag and last open time on top of the base component
 * JSON; the JSON constructor reads back the same three keys that GetSerializedJson adds.
 */
using Assets.Scripts.Tools.WorkWithFiles;
using System;

namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    public class LootPointSaveModel : BaseComponentsSaveModel
    {
        public static string StringName = "loot_point_save_model";

        public LootPointSaveModel()
        {
            this.MainComponentType = StringName;
        }

        public LootPointSaveModel(JSONObject jsonObject) : base(jsonObject)
        {
            WorldId = MyJsonHelper.GetStringField(jsonObject, "world_id");
            Looted = MyJsonHelper.GetBoolField(jsonObject, "is_looted");
            // The field is read without a presence check; values this class saved use the "o"
            // round-trip format, which Convert.ToDateTime can parse.
            LastOpentTime = Convert.ToDateTime(jsonObject["last_open_time"].str);
        }

        public string WorldId { get; set; }

        public bool Looted { get; set; }

        public DateTime LastOpentTime { get; set; }

        public override JSONObject GetSerializedJson()
        {
            var baseJson = base.GetSerializedJson();

            baseJson.AddField("world_id", WorldId);
            baseJson.AddField("is_looted", Looted);
            baseJson.AddField("last_open_time", LastOpentTime.ToString("o"));

            return baseJson;
        }
    }
}
