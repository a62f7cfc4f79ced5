/*
 * Component that records whether a loot point has been looted and when it was last opened, stored
 * under snake_case keys added to the base component JSON.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    public class LootPointSaveModel : ComponentOfSaveModel
    {
        public static string StringName = "loot_point_save_model";
        
        public LootPointSaveModel()
        {
            ComponentType = StringName;
        }
        
        public bool Looted { get; set; }
        
        public System.DateTime LastOpentTime { get; set; }

        public override void RestoreFromJson(JSONObject componentJson)
        {
            Looted = MyJsonHelper.GetBoolField(componentJson, "is_looted", false);
            // The stored time is read as a string and converted back to a DateTime;
            // GetSerializedJson writes it in round-trip "o" format.
            LastOpentTime = System.Convert.ToDateTime(MyJsonHelper.GetStringField(componentJson,"last_open_time", string.Empty));
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = base.GetSerializedJson();   
            compJson.AddField("is_looted", Looted);
            compJson.AddField("last_open_time", LastOpentTime.ToString("o"));
            return compJson;
        }
    }
}
