/*
 * Holds multiplayer session state and routes outgoing and incoming game messages. Init must run
 * first: it stores the GameManager, resets the state to Default with the Forge type, creates the
 * Google Play Games controller and registers this object as its update listener. StartServer moves
 * the state to Host. IsOnline and IsCanSaveGame read that state, and the received-update handlers
 * act only while IsOnline is true. SendWorldInformation gathers world items, placed constructions
 * and resource spawners from the shared pools into JSON messages.
 */
using Controllers.World.Base;
using Multiplayer;
using Models.Interactive;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.MultiplayerWorld;
using System.Collections.Generic;
using UnityEngine;
using Controllers.Characters;
using Controllers.Characters.LifeForm;
using Models;
using Controllers.World;

namespace Controllers.Multiplayer
{
    public class MainMultiplayerController : MonoBehaviour, MPUpdateListener
    {
        public GameManager GameManager { get; private set; }
        public MultiplayerControllerState MpState { get; private set; }
        public MultiplayerType MpType { get; private set; }
        public bool IsInitialized { get; private set; }

        private int _playerCount;
        /// <summary>
        /// Opponent ids queued here are emptied by Update once per frame while the list is
        /// non-empty.
        /// </summary>
        private readonly List<string> _opponentsToRemove = new List<string>();


        public GooglePlayGamesMultiplayerController GPlayMpController { get; private set; }


        public void Init(GameManager gameManager)
        {
            GameManager = gameManager;
            _playerCount = 0;
            MpState = MultiplayerControllerState.Default;
            MpType = MultiplayerType.Forge;

            GPlayMpController = new GooglePlayGamesMultiplayerController(GameManager);
            // The listener is set right after creation so that updates from the Google controller
            // reach this class's receive handlers.
            GPlayMpController.UpdateListener = this;

            IsInitialized = true;
        }

        public void StartServer()
        {
            // Only the Forge type becomes Host. Any other type leaves the state unchanged.
            if (MpType == MultiplayerType.Forge)
            {
                MpState = MultiplayerControllerState.Host;
            }
        }

        public void StartClient(string serverIp = null)
        {
        }

        public void Disconnect()
        {
        }

        public string GetMyIpAdress()
        {
            return "server wasnt created";
        }

        public bool IsOnline()
        {
            // Online means Host or Connected. The Default state counts as offline.
            return MpState == MultiplayerControllerState.Host || MpState == MultiplayerControllerState.Connected;
        }

        public bool IsCanSaveGame()
        {
            // Saving is allowed offline (Default) or as host. A Connected client gets false.
            return MpState == MultiplayerControllerState.Default || MpState == MultiplayerControllerState.Host;
        }

        public void SendReliableJsonMessage(string originalJson)
        {
            // Only the GooglePlayGames type passes the JSON to the Google controller's
            // SendEncryptedJsonMessage. With the Forge type that Init sets, nothing is passed on,
            // but the warning below is logged in both cases.
            if (MpType == MultiplayerType.GooglePlayGames)
            {
                GPlayMpController.SendEncryptedJsonMessage(originalJson);
            }
            Debug.LogWarning("Json message send");
        }

        public void SendReliableJsonMessagePacked(List<string> originalJsonMessages)
        {
            Debug.LogWarning("Pcked Json message send");
        }

        public void RemoveOpponent(string playerId)
        {

        }


        public void OnServerDisconnected()
        {
            // Losing the server connection sends the player back to the main menu.
            GameManager.LoadMainMenu();
        }


        public void HostInfoReceived(string senderId)
        {

        }


        public void SetupMultiplayerGame()
        {
        }

        private void SendWorldInformation()
        {

            // The pool values are copied into a new list, so the message is built from the items
            // present at this moment.
            List<WorldItem> worldItems = new List<WorldItem>(WorldObjectsPool.WorldItemsPool.Values);
            var worldItemsMessage = FactoryManager.JsonMessageFactory.BuildMessage("JM_CreateWorldItem", worldItems, null);

            Dictionary<IBaseInteractive, ItemBase> sendingObjs = new Dictionary<IBaseInteractive, ItemBase>();

            // Each placed entry's Key supplies the IBaseInteractive component and its Value is
            // resolved through ItemBasePool. Pairs where either lookup gives null are skipped.
            foreach (var placedItem in GameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.GroundPlacedItemsManager.PlacedItems)
            {
                ItemBase itemBase = FactoryManager.ItemBasePool.GetItem(placedItem.Value);
                IBaseInteractive interactive = placedItem.Key.GetComponent<IBaseInteractive>();

                if (itemBase != null && interactive != null)
                {
                    // Dictionary.Add throws if two placed items return the same IBaseInteractive
                    // component.
                    sendingObjs.Add(interactive, itemBase);
                }
            }


            var interactiveItemsMessage = FactoryManager.JsonMessageFactory.BuildMessage("JM_CreateInteractiveItem", sendingObjs, null);

            List<ResourceProducer> resourceSpawners = new List<ResourceProducer>(WorldObjectsPool.ResourceSpawnersPool.Values);
            var resourceSpawnersMessage = FactoryManager.JsonMessageFactory.BuildMessage("JM_CreateResourceSpawner", resourceSpawners, null);
            // The animals message is built with a null payload.
            var jsonAnimals = FactoryManager.JsonMessageFactory.BuildMessage("JM_CreateAnimals", null, null);
        }

        public void ReceiveWorldInformation()
        {
        }

        public void SendMyUpdate(Vector3 position, Vector3 eulerRotation)
        {

        }

        public void SendMyAnimationUpdate(int animType)
        {
            if (MpType == MultiplayerType.Forge)
            {
            }
        }

        public void SendAnimalUpdate(Vector3 position, Vector3 eulerRotation, int animalId)
        {

        }

        public void SendAnimalAnimationUpdate(int animationId, int animalId)
        {

        }

        public void SendAnimalDamaged(int damage, int animalId)
        {

        }

        public void UpdateReceived(string senderId, float posX, float posY, float posZ, float rotX, float rotY, float rotZ)
        {
            if (IsOnline())
            {

            }
        }


        public void AnimationUpdateReceived(string senderId, int animationType)
        {
            if (IsOnline())
            {

            }
        }

        public void ActionUpdateReceived(string senderId, int actionType, int targetObjectId)
        {
            if (IsOnline())
            {

            }
        }
        public void AnimalUpdateReceived(Vector3 position, Vector3 rotation, int animalId)
        {
            if (IsOnline())
            {
                // The ContainsKey check stops the indexer below from throwing KeyNotFoundException
                // for an animal id that is not in the pool.
                if (WorldObjectsPool.AnimalsPool.ContainsKey(animalId))
                {
                    BasicLifeForm animal = WorldObjectsPool.AnimalsPool[animalId];
                }
            }
        }

        public void AnimalAnimationUpdateReceived(int animation, int animalId)
        {
            if (IsOnline())
            {
                if (WorldObjectsPool.AnimalsPool.ContainsKey(animalId))
                {
                    BasicLifeForm animal = WorldObjectsPool.AnimalsPool[animalId];
                }
            }
        }

        public void AnimalDamageReceived(int damagePoints, int animalId)
        {
            if (IsOnline())
            {
                if (WorldObjectsPool.AnimalsPool.ContainsKey(animalId))
                {
                    BasicLifeForm animal = WorldObjectsPool.AnimalsPool[animalId];
                }
            }
        }

        public void ClearWorldInfo()
        {
            // The world pools are cleared first, then the player constructions.
            WorldObjectsPool.ClearWorld();
            ClearConstructions();
        }

        public void ClearConstructions()
        {

        }

        private void Update()
        {
            if (_opponentsToRemove.Count > 0)
            {
                _opponentsToRemove.Clear();
            }
        }
    }
}
