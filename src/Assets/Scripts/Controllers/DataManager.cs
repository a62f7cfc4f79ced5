using Controllers.MainManagers;
using Controllers.Save;
using UnityEngine;

namespace Controllers
{
    /// <summary>
    /// Holds the game's data and logic managers: references and resources, network part, shop, the main game logic and the saves.
    /// </summary>
    public class DataManager : MonoBehaviour
    {
        public ResourcesManager ResourcesManager { get; private set; }
        public NetworkPartManager NetworkPart { get; private set; }
        public ShopManager ShopManager { get; private set; }
        public MainGameLogic MainGameLogic { get; private set; }
        public SaveLoadManager SaveLoadManager { get; private set; }

        public void Initialize(GameManager gameManager)
        {
            ResourcesManager = new ResourcesManager();
            ResourcesManager.Initialize(gameManager);

            NetworkPart = gameObject.AddComponent<NetworkPartManager>();
            NetworkPart.Initialize();

            ShopManager = gameObject.AddComponent<ShopManager>();
            ShopManager.Initialize();

            MainGameLogic = gameObject.AddComponent<MainGameLogic>();
            MainGameLogic.Initialize(gameManager);

            SaveLoadManager = gameObject.AddComponent<SaveLoadManager>();
            SaveLoadManager.Initialize();
        }

        public void PostInitialization()
        {
            MainGameLogic.StartLoading();
        }
    }
}
