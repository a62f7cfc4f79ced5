/*
 * Minimal item save form that holds only the item name, read from and written to an "ItemName"
 * field.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels
{
    public class ItemBaseSaveModel
    {
        public string ItemName;

        public ItemBaseSaveModel(JSONObject jsonObject)
        {
            // The "ItemName" field must be present.
            ItemName = jsonObject.GetField("ItemName").str;
        }

        public ItemBaseSaveModel(string itemName)
        {
            ItemName = itemName;
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("ItemName", ItemName);
            return json;
        }
    }
}
