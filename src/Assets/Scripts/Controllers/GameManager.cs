using UnityEngine;
using Controllers;
using Models;
using Controllers.MainManagers;

namespace Controllers
{
    public class GameManager : MonoBehaviour
    {
        public DisplayManager DisplayManager { get; private set; }
        public SoundManager SoundManager { get; private set; }
        public DataManager DataManager { get; private set; }
        
        public static GameManager Instance { get; private set; }

        private void Start()
        {
            if (IsAnotherInstanceOfGameManagerExists())
            {
                return;
            }
            Instance = this;
            Initialize();
        }

        private bool IsAnotherInstanceOfGameManagerExists()
        {
            if (Instance != null)
            {
                Debug.LogError("Second GameManager creating attempt!");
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

            DataManager.Initialize(this);

            GameObject gameTools = AssetResourcesManager.CreateEmptyGameObject("GameManagerScripts", transform);
            DisplayManager = gameTools.AddComponent<DisplayManager>();
            DisplayManager.Initialize();

            SoundManager = gameTools.AddComponent<SoundManager>();
            SoundManager.Initialize();
            
            DataManager.PostInitialization();
        }
    }
}
