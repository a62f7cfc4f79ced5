/*
 * Snapshot of a craft in progress: the item, the amount, a time multiplier, the accumulated
 * progress and the save time as text. The JSON reader and writer use the same five keys.
 */
using Tools.WorkWithFiles;

namespace Models.SaveModels
{
    public class CurrentCraftSaveModel
    {
        public string ItemName;
        public int ItemAmount;
        public float CraftTimeMultiplier;
        public float TotalProgress;
        public string SaveTime;

        public CurrentCraftSaveModel()
        {
        }

        /// <summary>
        /// Every field falls back to a default (an empty string or 0) when it is absent, so partial
        /// saves still load.
        /// </summary>
        public CurrentCraftSaveModel(JSONObject jsonObject)
        {
            ItemName = MyJsonHelper.GetStringField(jsonObject, "ItemName", string.Empty);
            ItemAmount = MyJsonHelper.GetIntField(jsonObject, "ItemAmount", 0);
            CraftTimeMultiplier = MyJsonHelper.GetFloatField(jsonObject, "CraftTimeMultiplier", 0f);
            TotalProgress = MyJsonHelper.GetFloatField(jsonObject, "TotalProgress", 0f);
            // Kept as the stored string; turning it into a time is left to the caller.
            SaveTime = MyJsonHelper.GetStringField(jsonObject, "SaveTime", string.Empty);
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("ItemName", ItemName);
            json.AddField("ItemAmount", ItemAmount);
            json.AddField("CraftTimeMultiplier", CraftTimeMultiplier);
            json.AddField("TotalProgress", TotalProgress);
            // These field names must match the reads in the JSON constructor.
            json.AddField("SaveTime", SaveTime);
            return json;
        }
    }
}
