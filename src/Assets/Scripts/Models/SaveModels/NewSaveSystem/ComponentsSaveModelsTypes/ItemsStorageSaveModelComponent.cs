/*
 * Saves a storage container's template name and its inventory; the inventory is stored as a nested
 * object under storage_inventory.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes
{
    public class ItemsStorageSaveModelComponent : ComponentOfSaveModel
    {
        public static string StringName = "items_storage_data";

        public InventorySaveModel StorageInventory;
        public string TemplateName;
        
        public ItemsStorageSaveModelComponent()
        {
            ComponentType = StringName;
        }
        
        public override void RestoreFromJson(JSONObject componentJson)
        {
            TemplateName = MyJsonHelper.GetStringField(componentJson, "template_name", string.Empty);
            // Each restore builds a new InventorySaveModel from the nested object and drops any
            // earlier one.
            StorageInventory = new InventorySaveModel(componentJson["storage_inventory"]);

        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject compJson = new JSONObject();
            compJson.AddField("template_name", TemplateName);
            // StorageInventory starts null, so it must be set or restored before serializing.
            compJson.AddField("storage_inventory", StorageInventory.GetSerializedJson());

            return compJson;
        }
    }
}
