/*
 * Top-level model of a save file. It parses the raw save string once and hands each section to its
 * own model, then reassembles the same three sections when saving.
 */
using Controllers.MainManagers;
using Models.SaveModels.Player;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    public class SaveModel
    {
        public bool IsEmpty;
        public PlayerSaveModel PlayerSaveModel;
        public AllScenesSaveModel AllScenesSaveModel;
        public GlobalWorldSaveModel GlobalWorldSaveModel;
        
        public SaveModel(string savefileJson)
        {
            // A null or empty string marks the save as empty and leaves all three section models
            // null, so GetSerializedJson must not be called on such an instance.
            if (!string.IsNullOrEmpty(savefileJson))
            {
                IsEmpty = false;
                JSONObject json = new JSONObject(savefileJson, -2, false, false);
                PlayerSaveModel = new PlayerSaveModel(json["PlayerSaveModel"]);
                AllScenesSaveModel = new AllScenesSaveModel(json["AllScenesSaveModel"]);
                // The global world section uses the key "GameWorldSaveModel", not its field name;
                // serialization writes the same key.
                GlobalWorldSaveModel = new GlobalWorldSaveModel(json["GameWorldSaveModel"]);
            }
            else IsEmpty = true;
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            
            json.AddField("PlayerSaveModel", PlayerSaveModel.GetSerializedJson());
            json.AddField("AllScenesSaveModel", AllScenesSaveModel.GetSerializedJson());
            json.AddField("GameWorldSaveModel", GlobalWorldSaveModel.GetSerializedJson());
            
            return json;
        }
    }
}
