/*
 * Wraps a single inbox inventory stored under the key InboxInventory; the JSON constructor expects
 * a non-null object, and serialization requires the inventory to be set.
 */
namespace Assets.Scripts.Models.SaveModels
{
    public class PlayerInboxSaveModel
    {
        public InventorySaveModel InboxInventorySaveModel;

        public PlayerInboxSaveModel()
        {
        }

        public PlayerInboxSaveModel(JSONObject inboxSaveModelJson)
        {
            InboxInventorySaveModel = new InventorySaveModel(inboxSaveModelJson["InboxInventory"]);
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json["InboxInventory"] = InboxInventorySaveModel.GetSerializedJson();

            return json;
        }
    }
}
