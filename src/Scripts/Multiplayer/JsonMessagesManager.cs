/*
 * Turns JSON messages from the server into changes in the local world. Each string is read once
 * for its MessageType and then again as the matching message class, whose commands create or
 * remove world items, ground-placed interactive items and resource spawners. Created objects are
 * stored in the shared WorldObjectsPool under the sender's global id, so later remove messages can
 * find them. Init must supply the GameManager before any message arrives.
 */
using Controllers;
using Controllers.World;
using Models;
using Models.MultiplayerWorld;
using Multiplayer.JsonMessages;
using UnityEngine;

namespace Multiplayer
{
    /// <summary>
    /// Recievs JSON messages from server
    /// </summary>
    public class JsonMessagesManager : MonoBehaviour
    {
        private GameManager _gameManager;

        /// <summary>
        /// Stores the game manager; must run before JsonMessageReceived, which dereferences it on
        /// every call.
        /// </summary>
        public void Init(GameManager gameManager)
        {
            _gameManager = gameManager;

        }

        public void JsonMessageReceived(string receivedJson)
        {
            var levelManager = _gameManager.DataManager.MainGameLogic.LevelManager;
            // Every message class declares MessageType, so parsing as JM_RemoveWorldItem here
            // serves only to read the type name; the body is parsed again below as the matching
            // class.
            var messageType = JsonUtility.FromJson<JM_RemoveWorldItem>(receivedJson).MessageType;
            switch (messageType)
            {
                case "JM_CreateWorldItem":
                    foreach (var command in JsonUtility.FromJson<JM_CreateWorldItem>(receivedJson).Items)
                    {
                        // Durability arrives scaled by 100 and is divided back, so 75 becomes 0.75
                        // for the holder.
                        var holder = FactoryManager.ItemHolderFactory.CreateItemHolder(FactoryManager.ItemBasePool.GetItem(command.ItemId), command.ItemAmount, command.Durability / 100f);
                        // Stored under the sender's global id so a later JM_RemoveWorldItem
                        // listing that id can remove it.
                        WorldObjectsPool.WorldItemsPool[command.GlobalItemId] = levelManager.ItemCreationManager.WorldItemObjectCreator.CreateWorldItem(holder,
                            new Vector3(command.PosX, command.PosY, command.PosZ), new Vector3(command.RotX, command.RotY, command.RotZ));
                    }
                    break;

                case "JM_RemoveWorldItem":
                    JsonUtility.FromJson<JM_RemoveWorldItem>(receivedJson).ItemIds.ForEach(WorldObjectsPool.RemoveWorldItem);
                    break;

                case "JM_CreateInteractiveItem":
                    var interactiveMessage = JsonUtility.FromJson<JM_CreateInteractiveItem>(receivedJson);
                    foreach (var command in interactiveMessage.Items)
                    {
                        // the placed item takes the free id, that is the sender's id of it
                        WorldObjectsPool.FreeInteractiveObjId = command.GlobalItemId;
                        levelManager.PlayerConstructionsManager.GroundPlacedItemsManager.PlaceGroundPlacedObjectFromTemplate(FactoryManager.ItemBasePool.GetItem(command.ItemId),
                            new Vector3(command.PosX, command.PosY, command.PosZ), new Vector3(command.RotX, command.RotY, command.RotZ));
                    }
                    // -1 is the field's default and means the sender gave no next free id;
                    // otherwise the sender's value replaces the last command's id, so items 5 and
                    // 6 with CurrentFreeId 7 leave the counter at 7.
                    if (interactiveMessage.CurrentFreeId != -1) WorldObjectsPool.FreeInteractiveObjId = interactiveMessage.CurrentFreeId;
                    break;

                case "JM_RemoveInteractiveItem":
                    JsonUtility.FromJson<JM_RemoveInteractiveItem>(receivedJson).ItemIds.ForEach(WorldObjectsPool.RemoveGroundPlacedItem);
                    break;

                case "JM_CreateResourceSpawner":
                    foreach (var command in JsonUtility.FromJson<JM_CreateResourceSpawner>(receivedJson).Items)
                    {
                        // ResourceType travels as an int and is cast to ResourceProducerType; the
                        // template's first prefab is the one instantiated.
                        var template = FactoryManager.ResourceProducerTemplatesPool.GetTemplate((ResourceProducerType)command.ResourceType);
                        var producer = AssetResourcesManager.InstantiateFromReference(template.DefaultPrefab[0]).GetComponent<ResourceProducer>();
                        producer.Initialize();
                        producer.RestoreState();
                        producer.transform.position = new Vector3(command.PosX, command.PosY, command.PosZ);
                        producer.transform.eulerAngles = new Vector3(command.RotX, command.RotY, command.RotZ);
                        producer.GlobalId = command.GlobalItemId;
                        producer.SelfDestroyWhenEmpty = command.SelfDestroyWhenEmpty;
                        producer.ProductSize = command.MaxMinedAmount;
                        // Stored under the global id so JM_RemoveResourceSpawner can find and
                        // destroy it later.
                        WorldObjectsPool.ResourceSpawnersPool[command.GlobalItemId] = producer;
                    }
                    break;

                case "JM_RemoveResourceSpawner":
                    foreach (var id in JsonUtility.FromJson<JM_RemoveResourceSpawner>(receivedJson).ItemIds)
                    {
                        // The game object is destroyed and the pool entry dropped, so the id no
                        // longer leads to the spawner.
                        Destroy(WorldObjectsPool.ResourceSpawnersPool[id].gameObject);
                        WorldObjectsPool.ResourceSpawnersPool.Remove(id);
                    }
                    break;

                default:
                    // Any type not named above, including other message classes, only logs an
                    // error and changes nothing.
                    Debug.LogError("[JsonMessagesManager] unknown message type " + messageType);
                    break;
            }
        }
    }
}
