/*
 * Wraps the player's inbox inventory, storing it under the "InboxInventory" key and rebuilding it
 * from there.
 */
using UnityEngine;

namespace Models.SaveModels
{
    public class PlayerInboxSaveModel
    {
        public InventorySaveModel InboxInventorySaveModel;
        
        /// <summary>
        /// Leaves InboxInventorySaveModel null; it must be assigned before GetSerializedJson is
        /// called.
        /// </summary>
        public PlayerInboxSaveModel() { }

        public PlayerInboxSaveModel(JSONObject inboxSaveModelJson)
        {
            InboxInventorySaveModel = new InventorySaveModel(inboxSaveModelJson["InboxInventory"]);
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject json = new JSONObject();

            json["InboxInventory"] = InboxInventorySaveModel.GetSerializedJson();
            
            return json;
        }
    }
}
