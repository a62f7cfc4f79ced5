using Controllers.MainManagers;
using UnityEngine;

namespace Controllers
{
    /// <summary>
    /// Holds the game's data and logic managers: references and resources and the main game logic.
    /// </summary>
    public class DataManager : MonoBehaviour
    {
        public ResourcesManager ResourcesManager { get; private set; }
        public MainGameLogic MainGameLogic { get; private set; }

        public void Initialize(GameManager gameManager)
        {
            ResourcesManager = new ResourcesManager();
            ResourcesManager.Initialize(gameManager);

            MainGameLogic = gameObject.AddComponent<MainGameLogic>();
            MainGameLogic.Initialize(gameManager);
        }

        public void PostInitialization()
        {
            MainGameLogic.StartLoading();
        }
    }
}
