/*
 * Saves a fixed loot point's inventory as one nested object under InventoryModel, added to
 * whatever the base GetSerializedJson returns.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.StaticEnviroment
{
    public class StaticLootPointSaveModel : ComponentOfSaveModel
    {
        public static string StringName = "static_loot_point_save_model";
        public InventorySaveModel InventorySaveModel;
        
        public StaticLootPointSaveModel()
        {
            ComponentType = StringName;
        }
        
        public override void RestoreFromJson(JSONObject componentJson)
        {
            // Builds a new InventorySaveModel on each restore. InventorySaveModel is null until
            // this method or an assignment runs, and GetSerializedJson needs it set.
            InventorySaveModel = new InventorySaveModel(componentJson["InventoryModel"]);
        }
        
        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = base.GetSerializedJson();   
            compJson.AddField("InventoryModel", InventorySaveModel.GetSerializedJson());
            return compJson;
        }
    }
}
