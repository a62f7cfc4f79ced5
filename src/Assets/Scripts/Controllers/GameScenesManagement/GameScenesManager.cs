/*
 * Loads scenes asynchronously behind the display loader and reports each load whose scene name has
 * an entry in the models' ScenesData. Initialize must run before LoadLevelOnAsync, because it
 * caches the GameManager and hooks SceneManager.sceneLoaded. Scenes that are not listed leave
 * CurrentSceneData unchanged and fire no callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

namespace Controllers.GameScenesManagement
{
    public class GameScenesManager : MonoBehaviour
    {
        public GameSceneData CurrentSceneData { get; private set; }

        public Action<GameSceneData> OnSceneLoadComplete;

        public AsyncOperation LoadingAsyncOperation;

        private GameManager _gameManager;

        public void Initialize()
        {
            _gameManager = GameManager.Instance;
            SceneManager.sceneLoaded += OnSceneLoaded;

        }

        public void LoadLevelOnAsync(string levelName)
        {
            // LoadSceneMode.Single replaces all open scenes. The operation is kept in a public
            // field, where its progress can be read.
            LoadingAsyncOperation = SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Single);

            _gameManager.DisplayManager.ShowLoader();
            _gameManager.DisplayManager.SetLoaderContents(0,string.Empty);
        }

        private void OnSceneLoaded(Scene loadedScene, LoadSceneMode loadMode)
        {
            // Any loaded scene triggers this handler, including ones that were not started through
            // LoadLevelOnAsync.
            if(!Controllers.MainManagers.ModelsManager.ModelsData.ScenesData.ContainsKey(loadedScene.name))
            {
                //Bad scene
                return;
            }
            CurrentSceneData = Controllers.MainManagers.ModelsManager.ModelsData.ScenesData[loadedScene.name];

            if(OnSceneLoadComplete != null)
            {
                OnSceneLoadComplete(CurrentSceneData);
            }
        }

        /// <summary>
        /// Unknown names, including null, fall back to GameLevel, so both "Menu" and "GameLevel"
        /// give GameSceneType.GameLevel.
        /// </summary>
        public static GameSceneType GetSceneTypeByName(string name)
        {
            if (name == "Core")
            {
                return GameSceneType.Core;
            }
            else if (name == "GameLevel")
            {
                return GameSceneType.GameLevel;
            }
            else if (name == "GlobalWorld")
            {
                return GameSceneType.GlobalWorld;
            }
            else
            {
                return GameSceneType.GameLevel;
            }
        }
    }
}
