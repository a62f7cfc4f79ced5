/*
 * Collects environment object save models keyed by their world id and stores them as a JSON array
 * under "enviroment_save_models".
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.SaveModels
{
    public class EnviromentDataSaveModel
    {
        public Dictionary<string, EnviromentSaveModel> SaveModels;

        /// <summary>
        /// Passing null gives an empty collection.
        /// </summary>
        public EnviromentDataSaveModel(JSONObject saveData = null)
        {
            SaveModels = new Dictionary<string, EnviromentSaveModel>();
            if (saveData != null)
            {
                var list = saveData["enviroment_save_models"].list;
                foreach (JSONObject saveModelData in list)
                {
                    var saveModel = new EnviromentSaveModel(saveModelData);
                    // Dictionary.Add throws if two saved entries have the same world id.
                    SaveModels.Add(saveModel.EnviromentWorldId, saveModel);
                }
            }
        }

        public JSONObject GetSerializedJson()
        {
            var jsonObject = new JSONObject();
            var enviromentListJson = new JSONObject(JSONObject.Type.ARRAY);

            foreach (var pair in SaveModels)
            {
                // Written as an array. On load, each entry's key is recovered from that entry's
                // own id.
                enviromentListJson.Add(pair.Value.GetSerializedJson());
            }

            jsonObject.AddField("enviroment_save_models", enviromentListJson);
            return jsonObject;
        }
    }
}
