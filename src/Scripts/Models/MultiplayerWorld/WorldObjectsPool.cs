/*
 * Static registries that map global ids to world objects. Ground-placed objects either receive the
 * next id from a running counter or keep an id supplied by the caller. Removal destroys the object
 * first and then drops its entry. An unknown id is logged as an error rather than thrown.
 */
using Controllers.Characters.LifeForm;
using Controllers.World;
using Controllers.World.Base;
using Models.Interactive;
using System.Collections.Generic;
using UnityEngine;

namespace Models.MultiplayerWorld
{
    public class WorldObjectsPool
    {
        /// <summary>
        /// Next id handed out by AddGroundPlacedItem. It only ever increases, so the counter never
        /// hands out a removed id again.
        /// </summary>
        public static int FreeInteractiveObjId = 0;

        /// <summary>
        /// Created lazily by the add and remove methods, so it is null until one of them runs.
        /// </summary>
        public static Dictionary<int, GroundPlacedBase> InteractiveObjectsPool;

        // the world's items, resource spawners and animals by their global ids
        public static Dictionary<int, WorldItem> WorldItemsPool = new Dictionary<int, WorldItem>();

        public static Dictionary<int, ResourceProducer> ResourceSpawnersPool = new Dictionary<int, ResourceProducer>();

        public static Dictionary<int, BasicLifeForm> AnimalsPool = new Dictionary<int, BasicLifeForm>();

        public static void AddGroundPlacedItem(GroundPlacedBase item, int globalId = -1)
        {
            if (InteractiveObjectsPool == null) InteractiveObjectsPool = new Dictionary<int, GroundPlacedBase>();

            // With -1 the counter assigns the id: the first such call gets 0, the next gets 1. A
            // supplied id replaces any object already stored under it and leaves the counter
            // untouched.
            if (globalId == -1)
            {
                InteractiveObjectsPool[FreeInteractiveObjId] = item;
                item.GlobalId = FreeInteractiveObjId;
                FreeInteractiveObjId++;
            }
            else
            {
                InteractiveObjectsPool[globalId] = item;
                item.GlobalId = globalId;
            }
        }

        public static void RemoveGroundPlacedItem(int item)
        {
            if (InteractiveObjectsPool == null) InteractiveObjectsPool = new Dictionary<int, GroundPlacedBase>();

            if (InteractiveObjectsPool.ContainsKey(item))
            {
                // The object is destroyed through its own ManualDestroy before its entry is
                // removed.
                InteractiveObjectsPool[item].ManualDestroy();
                InteractiveObjectsPool.Remove(item);
            }
            else
            {
                Debug.LogError("Interactive item with ID " + item + " not found");
            }
        }

        public static void RemoveWorldItem(int item)
        {
            if (WorldItemsPool.ContainsKey(item))
            {
                // Destroys the item's whole GameObject, then forgets its id.
                Object.Destroy(WorldItemsPool[item].gameObject);
                WorldItemsPool.Remove(item);
            }
            else
            {
                Debug.LogError("World item with ID " + item + " not found");
            }
        }

        public static void ClearWorld()
        {
        }
    }
}
