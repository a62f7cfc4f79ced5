/*
 * Saves a storage's template name and its inventory, with the inventory nested under
 * "storage_inventory" and handled by InventorySaveModel.
 */
using Assets.Scripts.Tools.WorkWithFiles;
namespace Assets.Scripts.Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes {
    public class ItemsStorageSaveModelComponent : ComponentOfSaveModel {

        public static string StringName = "items_storage_data";
        public ItemsStorageSaveModelComponent() {
            ComponentType = StringName;
        }

        public InventorySaveModel StorageInventory;
        public string TemplateName;

        public override void RestoreFromJson(JSONObject componentJson)
        {
            TemplateName = MyJsonHelper.GetStringField(componentJson, "template_name");
            // The inventory is recreated from the stored entry on every restore and replaces any
            // earlier object, so it is always set after loading and saving can call its
            // serializer.
            StorageInventory = new InventorySaveModel(componentJson["storage_inventory"]);
        }

        public override JSONObject GetSerializedJson()
        {
            var jsonStorage = new JSONObject();
            jsonStorage.AddField("template_name", TemplateName);
            jsonStorage.AddField("storage_inventory", StorageInventory.GetSerializedJson());
            return jsonStorage;
        }
    }
}
