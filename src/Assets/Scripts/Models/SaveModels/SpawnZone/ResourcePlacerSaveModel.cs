/*
 * Resource placer save data that adds a map from string keys to integer counts under Products. The
 * map is read only when the key exists and is not JSON null; otherwise it stays null and is left
 * out when saving.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.SpawnZone
{
    public class ResourcePlacerSaveModel : PlacerBaseSaveModel
    {
        public Dictionary<string, int> Products;

        public ResourcePlacerSaveModel(JSONObject saveData = null) : base(saveData)
        {
            if (saveData != null && saveData.HasField("Products") && !saveData["Products"].IsNull)
            {
                Products = saveData.GetDictStringInt("Products");
            }
        }

        public override JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = base.GetSerializedJson();
            if (Products != null)
            {
                jsonObject.AddDictionaryStringInt(Products, "Products");
            }
            return jsonObject;
        }
    }
}
