using Controllers.GameScenesManagement;
using UnityEngine;

namespace Controllers.MainManagers
{
    /// <summary>
    /// The game's main logic: the scenes manager and the state machine that leads from loading to the main menu and the levels.
    /// </summary>
    public class MainGameLogic : MonoBehaviour
    {
        public GameManager GameManager { get; private set; }
        public GameScenesManager GameScenesManager { get; private set; }
        public MainGameLogicStateMachine StateMachine { get; private set; }
        public LevelManager LevelManager { get; private set; }

        /// <summary>
        /// Reads through GameManager, so it works only after Initialize has set it.
        /// </summary>
        public Save.SaveLoadManager SaveLoadManager
        {
            get { return GameManager.DataManager.SaveLoadManager; }
        }
        public World.GlobalWorldScripts.GlobalWorldController GlobalWorldController { get; private set; }

        // The data of the scene of the game world that loaded last.
        public GameSceneData LoadedSceneData { get; set; }

        // Set while the player has paused the loading from the loading-pause screen.
        public bool LoadingPaused { get; private set; }

        /// <summary>
        /// Must run before StartLoading. The managers are added to this object first, and the state
        /// machine is built last.
        /// </summary>
        public void Initialize(GameManager gameManager)
        {
            GameManager = gameManager;

            GameScenesManager = gameObject.AddComponent<GameScenesManager>();
            GameScenesManager.Initialize();

            LevelManager = gameObject.AddComponent<LevelManager>();
            LevelManager.Initialize(gameManager);
            GlobalWorldController = gameObject.AddComponent<World.GlobalWorldScripts.GlobalWorldController>();

            StateMachine = new MainGameLogicStateMachine(this);
        }

        public void StartLoading()
        {
            StateMachine.Activate();
        }

        /// <summary>
        /// Pauses the loading if it is still running; returns whether it was paused.
        /// </summary>
        public bool StopLoading()
        {
            // Only the initialization state can be paused, and only before its loading has
            // finished. Otherwise nothing changes and false is returned.
            var initialization = StateMachine.CurrentState as GameLogicInitializationState;
            if (initialization == null || initialization.LoadingFinished)
            {
                return false;
            }

            LoadingPaused = true;
            return true;
        }

        /// <summary>
        /// Goes on with the loading paused from the loading-pause screen; once the main menu is open, goes on into the
        /// game world with the saved game.
        /// </summary>
        public void ContinueLoadingGame()
        {
            var initialization = StateMachine.CurrentState as GameLogicInitializationState;
            // The pause flag is cleared in any state. The world is entered only once loading has
            // finished, so an unfinished load just goes on.
            LoadingPaused = false;
            if (initialization != null && initialization.LoadingFinished)
            {
                EnterGameWorld();
            }
        }

        public void StartNewGame()
        {
            Debug.Log("Game logic: new game requested");
            LoadingPaused = false;
            SaveLoadManager.ClearSaveModel();
            EnterGameWorld();
        }

        // The global world takes the game's save (an empty one for a new game) and loads the scene where the player is.
        private void EnterGameWorld()
        {
            // Without a current save, the initial saved-game data is used. The controller is
            // initialized before the state is loaded into it.
            var saveModel = SaveLoadManager.GetCurrentSaveModel() ?? SaveLoadManager.GetInitialSavedGameData();
            GlobalWorldController.Initialize();
            GlobalWorldController.LoadWorldState(saveModel);
        }

        /// <summary>
        /// Loads the scene of the place where the player is on the global map, or the travel scene between places.
        /// </summary>
        public void LoadCurrentPlayerScene()
        {
            var place = GlobalWorldController.PlayerController.CurrentPlaceOnGlobalMap;
            // With no current place on the global map, the empty global map scene is loaded.
            LoadNewScene(place != null ? place.PlaceData.SceneName : "GlobalMapEmptyScene");
        }

        public void LoadNewScene(string sceneName)
        {
            GameScenesManager.LoadLevelOnAsync(sceneName);
            StateMachine.GoTo<GameLogicWaitForLoadingSceneState>();
        }

        /// <summary>
        /// Brings the dead player back: the player's respawn message restores the stats and puts the player on the level's default position.
        /// </summary>
        public void RespawnPlayerAfterDeath()
        {
            LevelManager.Player.GlobalPlayer.ModelViewEventLink.Publish("on_player_respawn");
        }

        public GameState GetCurrentGameState()
        {
            return StateMachine.CurrentGameState;
        }

        private void Update()
        {
            // Passes the frame time to the current state; nothing runs while no state is current.
            if (StateMachine.CurrentState != null)
            {
                StateMachine.CurrentState.Update(Time.deltaTime);
            }
        }
    }
}
