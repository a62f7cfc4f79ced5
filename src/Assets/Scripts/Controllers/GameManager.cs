/*
 * Scene root that builds the game's core managers and exposes them through the static Instance. On
 * Start, a later copy logs an error and destroys its own GameObject, so the first copy stays in
 * Instance. Order matters during setup: DataManager is initialized first, and display and sound
 * share one child object. The giveaway and multiplayer managers receive this instance, and
 * DataManager.PostInitialization runs after all of them exist.
 */
using UnityEngine;
using Controllers;
using Models;
using Controllers.MainManagers;
using Controllers.GiveawaySystem;

namespace Controllers
{
    public class GameManager : MonoBehaviour
    {
        public DisplayManager DisplayManager { get; private set; }
        public SoundManager SoundManager { get; private set; }
        public DataManager DataManager { get; private set; }
        public MultiplayerManager MultiplayerManager { get; private set; }
        public GiveawayManager GiveawayManager { get; private set; }
        
        /// <summary>
        /// This is set only in Start, so it is null until the first GameManager's Start has run.
        /// </summary>
        public static GameManager Instance { get; private set; }

        private void Start()
        {
            if (IsAnotherInstanceOfGameManagerExists())
            {
                return;
            }
            // Instance is assigned before Initialize so objects built inside it can reach
            // GameManager.Instance, as GameTestingDataManager's constructor does.
            Instance = this;
            Initialize();
        }

        private bool IsAnotherInstanceOfGameManagerExists()
        {
            if (Instance != null)
            {
                Debug.LogError("Second GameManager creating attempt!");
                // Destroy takes effect at the end of the frame, so returning true is what stops
                // Start from overwriting Instance.
                GameObject.Destroy(gameObject);
                return true;
            }
            return false;
        }

        private void Initialize()
        {
            GameErrorsManager.Initialize();

            GameObject dataManager = AssetResourcesManager.CreateEmptyGameObject("DataManagerScripts", transform);
            DataManager = dataManager.AddComponent<DataManager>();

            // DataManager is initialized before the display, sound, giveaway and multiplayer
            // managers are created, so they are still null at this point.
            DataManager.Initialize(this);

            GameObject gameTools = AssetResourcesManager.CreateEmptyGameObject("GameManagerScripts", transform);
            DisplayManager = gameTools.AddComponent<DisplayManager>();
            DisplayManager.Initialize();

            SoundManager = gameTools.AddComponent<SoundManager>();
            SoundManager.Initialize();

            GiveawayManager = new GiveawayManager(this);
            
            MultiplayerManager = gameObject.AddComponent<MultiplayerManager>();
            MultiplayerManager.Initialize(this);

            // This runs last, after every manager property above has been assigned.
            DataManager.PostInitialization();
        }

        /// <summary>
        /// Leaves the game for the main menu (e.g. when the multiplayer server disconnects) as the in-game options' Exit
        /// does: the game is saved and the application quits; its next start opens the main menu.
        /// </summary>
        public void LoadMainMenu()
        {
            DataManager.MainGameLogic.SaveLoadManager.SaveGame(false);
            Application.Quit();
        }
    }
}
