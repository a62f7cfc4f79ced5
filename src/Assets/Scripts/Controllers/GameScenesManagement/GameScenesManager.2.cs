/*
 * Loads scenes asynchronously in single mode while showing a loader. When any scene finishes
 * loading, it looks up that scene's data by name in the shared models dictionary, stores it as the
 * current scene data and raises the completion callback. Initialize must run first, because it
 * fetches the game manager and subscribes to sceneLoaded.
 */
using System;
using Assets.Scripts.Controllers.MainManagers;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace Assets.Scripts.Controllers.GameScenesManagement
{
	public class GameScenesManager : MonoBehaviour
	{
		public Action<GameSceneData> OnSceneLoadComplete;

		public GameSceneData CurrentSceneData { get; private set; }

		/// <summary>
		/// Each LoadLevelOnAsync call replaces this with the newest operation.
		/// </summary>
		public AsyncOperation LoadingAsyncOperation;

		private GameManager _gameManager;

		public void Initialize()
		{
			_gameManager = GameManager.Instance;

			SceneManager.sceneLoaded += OnSceneLoaded;
		}

		public void LoadLevelOnAsync(string levelName)
		{
			LoadingAsyncOperation = SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Single);

			_gameManager.DisplayManager.ShowLoader();
			// Resets the loader to zero progress and empty text for the new load.
			_gameManager.DisplayManager.SetLoaderContents(0f, string.Empty);
		}

		private void OnSceneLoaded(Scene loadedScene, LoadSceneMode loadMode)
		{
			// Scenes missing from ScenesData leave CurrentSceneData unchanged and raise no
			// callback.
			if (!ModelsManager.ModelsData.ScenesData.ContainsKey(loadedScene.name))
			{
				return;
			}

			CurrentSceneData = ModelsManager.ModelsData.ScenesData[loadedScene.name];

			if (OnSceneLoadComplete != null)
			{
				OnSceneLoadComplete.Invoke(CurrentSceneData);
			}
		}

		public static GameSceneType GetSceneTypeByName(string name)
		{
			if (name == "Core")
			{
				return GameSceneType.Core;
			}
			if (name == "GameLevel")
			{
				return GameSceneType.GameLevel;
			}
			if (name == "GlobalWorld")
			{
				return GameSceneType.GlobalWorld;
			}
			// Unrecognised names fall back to GameLevel, so "Menu" yields GameLevel.
			return GameSceneType.GameLevel;
		}
	}
}
