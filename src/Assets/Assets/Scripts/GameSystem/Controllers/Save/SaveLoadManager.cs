/*
 * Keeps the game world's SaveModel in memory and moves it between the player's stored save data
 * and the running game. Initialize takes its collaborators from GameManager.Instance and must run
 * before any other method. Loading turns stored text into a new SaveModel held in
 * _gameWorldSaveModel. New games clear the stored data and start from an empty model. Saving
 * copies the live world into the model and hands it to a SaveDataJob.
 */
using Controllers.MainManagers;
using Controllers.MainManagers.GameReferences;
using Models.SaveModels;
using Models.StaticData;
using Network;
using Tools;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.Save
{
    //Менеджер отвечающий за сохранения игрового мира (PlayerPrefs, Сохранение и загрузка с Сервера)
	public class SaveLoadManager : MonoBehaviour
	{
        /// <summary>
        /// Null until GetInitialSavedGameData, LoadGame or StartNewGame has run; SaveGame and
        /// GrabGameWorldDataToSaveModel need it to be set.
        /// </summary>
        private SaveModel _gameWorldSaveModel;
        private GameManager _gameManager;
	    private MainGameLogic _mainGameLogic;
        private NetworkApi _networkApi;
	    private SocialManager _socialManager;
        private SaveDataJob _saveDataJob;

        public void Initialize()
	    {
	        _gameManager = GameManager.Instance;
	        _mainGameLogic = _gameManager.DataManager.MainGameLogic;
	        _networkApi = _gameManager.DataManager.NetworkPart.NetworkApi;
	        _socialManager = _gameManager.DataManager.NetworkPart.SocialManager;
            _saveDataJob = gameObject.AddComponent<SaveDataJob>();
            _saveDataJob.Initialize(_networkApi);
	    }

        public SaveModel GetInitialSavedGameData()
        {
            var json = GetSavedGameJsonString();
            return CreateWorldSaveModel(json);
        }

        public void ClearSaveModel()
        {
            // Only the user record is reset and LocalUserData is re-serialized from it; the
            // in-memory model is left untouched.
            _networkApi.User.SaveData = string.Empty;
            _networkApi.LocalUserData = _networkApi.User.GetSerializedJson().ToString();
            _networkApi.HasUpdate = false;
        }

        private string GetSavedGameJsonString()
        {
            string json = string.Empty;
            ReferencesManager referencesManager = _gameManager.DataManager.ResourcesManager.ReferencesManager;
            // A debug save reference wins over the player's own data and is only decrypted, while
            // user data is decompressed first; with neither, an empty string is returned.
            if (referencesManager.HaveSavedGameForDebug)
            {
                string saveGameTestJson = referencesManager.GetReference(ReferencesNames.SaveGameTest);
                json = AES.Decrypt(saveGameTestJson, "");
            }
            else if (!string.IsNullOrEmpty(_networkApi.User.SaveData))
            {
                //В SaveData декомпрессим данные, разжимаем, что б играть
                string compressedData = StringCompression.Decompress(_networkApi.User.SaveData);
                json = AES.Decrypt(compressedData, "");
            }
            
            return json;
        }

        private SaveModel CreateWorldSaveModel(string json = "")
        {
            // Each call replaces the held model, so a caller that kept the old one no longer
            // follows later saves.
            _gameWorldSaveModel = new SaveModel(json);
            return _gameWorldSaveModel;
        }

        public SaveModel GameWorldSaveModel
        {
            get { return _gameWorldSaveModel; }
        }

        // New game from the main menu: the old progress is cleared and the intro scene is played
        public void StartIntro()
        {
            ClearSaveModel();
            _mainGameLogic.GameScenesManager.LoadLevelOnAsync(GameSceneNames.INTRO_SCENE_NAME);
        }

        // Called at the end of the intro: a new world starts from the player's initial data
        public void StartNewGame()
        {
            ClearSaveModel();
            // The model is built without text, so nothing of the cleared save carries over, and it
            // is in place before the game logic is told to start.
            CreateWorldSaveModel();
            _mainGameLogic.StartNewGame();
        }

        // Continue from the main menu: the saved game is read and the game goes on with it
        public void LoadGame()
        {
            // The return value is unused here; the call matters because it stores the loaded model
            // before the game continues.
            GetInitialSavedGameData();
            _mainGameLogic.ContinueLoadingGame();
        }

        /// <summary>
        /// Метод возвращает текущую модель сохранения
        /// </summary>
        public SaveModel GetCurrentSaveModel()
        {
            return _gameWorldSaveModel;
        }
        
        
        public void SaveGame(bool onBed = false)
        {
            GrabGameWorldDataToSaveModel();
         

            _saveDataJob.StartJob(_gameWorldSaveModel);
            _socialManager.AchievementsController.SaveLocalAchievements();
            _socialManager.RatingsController.SaveLocalRatings();

            // This is set only after the job has been handed the model.
            _gameWorldSaveModel.IsEmpty = false;
        }

        public void GrabGameWorldDataToSaveModel()
        {
            if(_gameWorldSaveModel.AllScenesSaveModel == null)
                _gameWorldSaveModel.AllScenesSaveModel = new AllScenesSaveModel();

            var gameLevel = _mainGameLogic;
            // Player and scene data are taken only while a game level is selected; otherwise the
            // earlier values stay in the model. Scene data is keyed by scene name, so other
            // scenes' entries remain.
            if (_mainGameLogic.LevelManager.SelectedScene.SceneType == GameScenesManagement.GameSceneType.GameLevel)
            {
                _gameWorldSaveModel.PlayerSaveModel = gameLevel.GlobalWorldController.PlayerController.DataSerializationController.GetModel();
                _gameWorldSaveModel.AllScenesSaveModel.ScenesData[_mainGameLogic.LevelManager.SelectedScene.SceneName] = _mainGameLogic.LevelManager.GetModel();
            }

            // The global world part is refreshed on every call, whatever scene is selected.
            _gameWorldSaveModel.GlobalWorldSaveModel = _mainGameLogic.GlobalWorldController.GetSaveModel();

        }


	} 

}
