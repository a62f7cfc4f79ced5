/*
 * Adds a map from product names to integer amounts to the base placer save data.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.SaveModels.SpawnZone
{
    public class ResourcePlacerSaveModel : PlacerBaseSaveModel
    {
        public Dictionary<string,int> Products;

        public ResourcePlacerSaveModel(JSONObject saveData = null) : base(saveData)
        {
            if (saveData != null)
            {
                // Products is read only when the key exists and is not JSON null; otherwise it
                // stays null. The serializer then omits the key, so null survives a round trip,
                // while an empty map is still written.
                if (saveData.HasField("Products") && !saveData["Products"].IsNull)
                {
                    Products = MyJsonHelper.GetDictStringInt(saveData, "Products");
                }
            }
        }

        public override JSONObject GetSerializedJson()
        {
            var result = base.GetSerializedJson();
            if (Products != null)
            {
                MyJsonHelper.AddDictionaryStringInt(result, Products, "Products");
            }
            return result;
        }
    }
}
