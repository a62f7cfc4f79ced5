using Controllers.MainManagers;
using Controllers.Save;
using Multiplayer;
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
        public JsonMessagesManager JsonMessagesManager { get; private set; }

        public void Initialize(GameManager gameManager)
        {
            ResourcesManager = new ResourcesManager();
            ResourcesManager.Initialize(gameManager);
            // the game data is read from the references before the managers that use it (the social manager's achievements and ratings)
            new ModelsManager.ModelsData(ResourcesManager.ReferencesManager);

            NetworkPart = gameObject.AddComponent<NetworkPartManager>();
            NetworkPart.Initialize();

            ShopManager = gameObject.AddComponent<ShopManager>();
            ShopManager.Initialize();

            MainGameLogic = gameObject.AddComponent<MainGameLogic>();
            MainGameLogic.Initialize(gameManager);


            JsonMessagesManager = gameObject.AddComponent<JsonMessagesManager>();
            JsonMessagesManager.Init(gameManager);
            SaveLoadManager = gameObject.AddComponent<SaveLoadManager>();
            SaveLoadManager.Initialize();
        }

        public void PostInitialization()
        {
            MainGameLogic.StartLoading();
        }
    }
}
