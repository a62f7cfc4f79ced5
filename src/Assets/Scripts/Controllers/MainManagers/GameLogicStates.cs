using Controllers.GameScenesManagement;
using Models.SaveModels;
using Tools.FiniteStateMachine;
using UnityEngine;

namespace Controllers.MainManagers
{
    /// <summary>
    /// Base of the main game logic's states: gives them the logic and the game manager.
    /// </summary>
    public class GameLogicBaseState : FsmBaseState
    {
        protected MainGameLogic Logic;
        protected GameManager GameManager;

        public override void Initialize()
        {
            Logic = (MainGameLogic)Fsm.MainObject;
            GameManager = Logic.GameManager;
        }
    }

    /// <summary>
    /// The game's start, one step a frame unless the player paused it (the game data is read from the references by
    /// DataManager.Initialize): the loader fills; once the server time has answered, the first launch time is stored and
    /// the daily bonus checked; then the loader hides and the main menu opens. The game stays in this state while the main menu is open.
    /// </summary>
    public class GameLogicInitializationState : GameLogicBaseState
    {
        private int _step;

        public bool LoadingFinished { get; private set; }

        public override void Enter()
        {
            Debug.Log("Game logic: initialization");
        }

        public override void Update(float delta)
        {
            if (LoadingFinished || Logic.LoadingPaused)
            {
                return;
            }

            switch (_step++)
            {
                case 0:
                    GameManager.DisplayManager.SetLoaderContents(0.3f, "ui-loading");
                    break;
                default:
                    ServerTimeManager.WaitForServerTime();
                    ServerTimeManager.SetFirstLaunchTime();
                    GameManager.GiveawayManager.CheckDailyBonus();
                    GameManager.DisplayManager.SetLoaderContents(1f, "ui-loading");
                    GameManager.DisplayManager.HideLoader();
                    GameManager.DisplayManager.ShowScreenView("MainMenuScreen");
                    LoadingFinished = true;
                    Debug.Log("Game logic: main menu");
                    break;
            }
        }
    }

    /// <summary>
    /// A scene of the game world is loading: the state waits for the scenes manager to report it loaded.
    /// </summary>
    public class GameLogicWaitForLoadingSceneState : GameLogicBaseState
    {
        public override void Enter()
        {
            Logic.GameScenesManager.OnSceneLoadComplete += OnSceneLoadComplete;
        }

        public override void Exit()
        {
            Logic.GameScenesManager.OnSceneLoadComplete -= OnSceneLoadComplete;
        }

        private void OnSceneLoadComplete(GameSceneData sceneData)
        {
            Logic.LoadedSceneData = sceneData;
            GoTo<GameLogicOnLevelLoadState>();
        }
    }

    /// <summary>
    /// The scene has loaded: a game level gets the game screen and its level (restored from the scene's save when
    /// there is one); the global world shows its map.
    /// </summary>
    public class GameLogicOnLevelLoadState : GameLogicBaseState
    {
        public override void Enter()
        {
            var sceneData = Logic.LoadedSceneData;
            if (sceneData.SceneType != GameSceneType.GameLevel)
            {
                GoTo<GameLogicGlobalMapState>();
                return;
            }

            SceneSaveModel sceneSaveModel = null;
            var saveModel = Logic.SaveLoadManager.GetCurrentSaveModel();
            if (saveModel != null && saveModel.AllScenesSaveModel != null)
            {
                saveModel.AllScenesSaveModel.ScenesData.TryGetValue(sceneData.SceneName, out sceneSaveModel);
            }

            GameManager.DisplayManager.InitializeGameMenu();
            Logic.LevelManager.LoadLevel(sceneData, sceneSaveModel);
            GoTo<GameLogicLocalLevelState>();
        }
    }

    /// <summary>
    /// The player is in a game level.
    /// </summary>
    public class GameLogicLocalLevelState : GameLogicBaseState
    {
        public override void Enter()
        {
            GameManager.DisplayManager.HideLoader();
            Debug.Log("Game logic: level " + Logic.LoadedSceneData.SceneName);
        }
    }

    /// <summary>
    /// The player is on the global map, between places.
    /// </summary>
    public class GameLogicGlobalMapState : GameLogicBaseState
    {
        public override void Enter()
        {
            GameManager.DisplayManager.HideLoader();
            Debug.Log("Game logic: global map");
        }
    }
}
