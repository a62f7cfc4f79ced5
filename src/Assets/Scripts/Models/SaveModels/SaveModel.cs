/*
 * Root of a save file: parses the file text, hands the player, all-scenes and global-world
 * sections to their own models, and reassembles them into one JSON object when saving.
 */
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.Player;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels
{
    public class SaveModel
    {
        /// <summary>
        /// True when the constructor got a null or empty string; the three section models are then
        /// left null.
        /// </summary>
        public bool IsEmpty;

        public PlayerSaveModel PlayerSaveModel;

        public AllScenesSaveModel AllScenesSaveModel;
        public GlobalWorldSaveModel GlobalWorldSaveModel;

        public SaveModel(string savefileJson)
        {
            if (!string.IsNullOrEmpty(savefileJson))
            {
                IsEmpty = false;
                var jsonFromFile = new JSONObject(savefileJson);

                PlayerSaveModel = new PlayerSaveModel(jsonFromFile["PlayerSaveModel"]);
                AllScenesSaveModel = new AllScenesSaveModel(jsonFromFile["AllScenesSaveModel"]);
                // The global-world section lives under the key GameWorldSaveModel, and
                // GetSerializedJson writes it back under the same key.
                GlobalWorldSaveModel = new GlobalWorldSaveModel(jsonFromFile["GameWorldSaveModel"]);
            }
            else
            {
                IsEmpty = true;
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject jsonObject = new JSONObject();
            jsonObject.AddField("PlayerSaveModel", PlayerSaveModel.GetSerializedJson());
            jsonObject.AddField("AllScenesSaveModel", AllScenesSaveModel.GetSerializedJson());
            jsonObject.AddField("GameWorldSaveModel", GlobalWorldSaveModel.GetSerializedJson());
            return jsonObject;
        }
    }
}
