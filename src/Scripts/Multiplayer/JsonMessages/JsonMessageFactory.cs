/*
 * Turns a message type name and a batch of scene objects into one JSON string for the other games.
 * BuildMessage picks the JM_ message by name, casts data to the sequence that message expects,
 * converts each element through one of the private Create*Command helpers and serializes the
 * result with JsonUtility. Each helper copies the object's world position and Euler rotation and
 * fills in a global id; the world item and interactive helpers give -1 when they find none. The
 * optional currentFreeId travels in the message next to the items.
 */
using System.Collections.Generic;
using System.Linq;
using Controllers.World;
using Controllers.World.Base;
using Models.Interactive;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.MultiplayerWorld;
using Multiplayer.JsonMessages.InternalData;
using UnityEngine;

namespace Multiplayer.JsonMessages
{
    /// <summary>
    /// Builds the JSON messages (JM_*) that one game sends to the others: the message type names the JM_ class,
    /// the data is what the message carries (null - the message carries an empty list).
    /// </summary>
    public class JsonMessageFactory
    {
        /// <summary>
        /// An unknown type logs an error and returns null, so a caller must check for null before
        /// sending. When currentFreeId is null, CurrentFreeId is left as the message object sets
        /// it.
        /// </summary>
        public string BuildMessage(string messageType, object data, int? currentFreeId)
        {
            switch (messageType)
            {
                case "JM_CreateWorldItem":
                    var worldItemMessage = new JM_CreateWorldItem { Items = new List<WorldItemCreateCommand>() };
                    if (data != null)
                    {
                        // A non-null data must be a sequence of WorldItem; any other type throws
                        // InvalidCastException at this cast.
                        foreach (var worldItem in (IEnumerable<WorldItem>)data)
                        {
                            worldItemMessage.Items.Add(CreateWorldItemCommand(worldItem));
                        }
                    }
                    if (currentFreeId.HasValue) worldItemMessage.CurrentFreeId = currentFreeId.Value;
                    return JsonUtility.ToJson(worldItemMessage);

                case "JM_CreateInteractiveItem":
                    var interactiveMessage = new JM_CreateInteractiveItem { Items = new List<InteractiveItemCreateCommand>() };
                    if (data != null)
                    {
                        // Each pair gives the placed object (key) and the item it stands for
                        // (value); the item's first name becomes ItemId.
                        foreach (var pair in (IEnumerable<KeyValuePair<IBaseInteractive, ItemBase>>)data)
                        {
                            interactiveMessage.Items.Add(CreateInteractiveItemCommand(pair.Key, pair.Value));
                        }
                    }
                    if (currentFreeId.HasValue) interactiveMessage.CurrentFreeId = currentFreeId.Value;
                    return JsonUtility.ToJson(interactiveMessage);

                case "JM_CreateResourceSpawner":
                    var spawnerMessage = new JM_CreateResourceSpawner { Items = new List<ResourceSpawnerCreateCommand>() };
                    if (data != null)
                    {
                        foreach (var producer in (IEnumerable<ResourceProducer>)data)
                        {
                            spawnerMessage.Items.Add(CreateResourceSpawnerCommand(producer));
                        }
                    }
                    if (currentFreeId.HasValue) spawnerMessage.CurrentFreeId = currentFreeId.Value;
                    return JsonUtility.ToJson(spawnerMessage);

                case "JM_CreateAnimals":
                    var animalsMessage = new JM_CreateAnimals { Animals = new List<AnimalCreateCommand>() };
                    if (currentFreeId.HasValue) animalsMessage.CurrentFreeId = currentFreeId.Value;
                    return JsonUtility.ToJson(animalsMessage);

                default:
                    Debug.LogError("[JsonMessageFactory] unknown message type " + messageType);
                    return null;
            }
        }

        private static WorldItemCreateCommand CreateWorldItemCommand(WorldItem worldItem)
        {
            var position = worldItem.transform.position;
            var rotation = worldItem.transform.eulerAngles;
            // This is a linear search of the pool, so a message of n items scans the pool n times.
            // With no match, FirstOrDefault yields a default pair whose Value is null, which
            // differs from worldItem, so GlobalItemId becomes -1.
            var poolEntry = WorldObjectsPool.WorldItemsPool.FirstOrDefault(p => p.Value == worldItem);

            // Rotation is sent as the Euler angles in degrees that Unity reports (0 to 360). For
            // example, a Condition of 0.734 gives 73.4, which is sent as a Durability of 73.
            // ItemId takes Names[0], so the item needs at least one name.
            return new WorldItemCreateCommand
            {
                ItemId = worldItem.ItemHolder.Item.Names[0],
                GlobalItemId = poolEntry.Value == worldItem ? poolEntry.Key : -1,
                ItemAmount = worldItem.ItemHolder.Amount,
                // the item's condition (0..1) in percent
                Durability = Mathf.RoundToInt(worldItem.ItemHolder.Condition * 100f),
                PosX = position.x, PosY = position.y, PosZ = position.z,
                RotX = rotation.x, RotY = rotation.y, RotZ = rotation.z
            };
        }

        private static InteractiveItemCreateCommand CreateInteractiveItemCommand(IBaseInteractive interactive, ItemBase item)
        {
            // The cast throws InvalidCastException when the interactive object is not a Component.
            // GetComponent looks only on that same GameObject, and without a GroundPlacedBase
            // there the id is -1.
            var interactiveObject = (Component)interactive;
            var position = interactiveObject.transform.position;
            var rotation = interactiveObject.transform.eulerAngles;
            var groundPlaced = interactiveObject.GetComponent<GroundPlacedBase>();

            return new InteractiveItemCreateCommand
            {
                ItemId = item.Names[0],
                GlobalItemId = groundPlaced != null ? groundPlaced.GlobalId : -1,
                PosX = position.x, PosY = position.y, PosZ = position.z,
                RotX = rotation.x, RotY = rotation.y, RotZ = rotation.z
            };
        }

        private static ResourceSpawnerCreateCommand CreateResourceSpawnerCommand(ResourceProducer producer)
        {
            var position = producer.transform.position;
            var rotation = producer.transform.eulerAngles;

            // ResourceType is the enum's numeric value. Amount adds up the values in Products, so
            // values of 3 and 2 give 5; a null Products gives 0.
            return new ResourceSpawnerCreateCommand
            {
                GlobalItemId = producer.GlobalId,
                PrefabName = producer.name,
                ResourceType = (int)producer.ProducerType,
                SelfDestroyWhenEmpty = producer.SelfDestroyWhenEmpty,
                // one hit mines ProductSize; the producer holds the sum of its products
                MinMinedAmount = producer.ProductSize,
                MaxMinedAmount = producer.ProductSize,
                Amount = producer.Products != null ? producer.Products.Sum(p => p.Value) : 0,
                PosX = position.x, PosY = position.y, PosZ = position.z,
                RotX = rotation.x, RotY = rotation.y, RotZ = rotation.z
            };
        }
    }
}
