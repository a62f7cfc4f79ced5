/*
 * Keeps a process-wide registry that maps integer ids to ground-placed interactive objects, so an
 * object can be found or removed by id. AddGroundPlacedItem either takes the next counter value or
 * uses the id it is given, and RemoveGroundPlacedItem drops the entry and destroys its game
 * object.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.MainManagers.GameReferences;
using Assets.Scripts.Models.Interactive;
using UnityEngine;

namespace Assets.Scripts.Models.MultiplayerWorld
{
    public class WorldObjectsPool
    {
        /// <summary>
        /// Next automatic id. An explicit id does not advance it.
        /// </summary>
        public static int FreeInteractiveObjId = 0;
        public static Dictionary<int, GroundPlacedBase> InteractiveObjectsPool = null;

        public static void AddGroundPlacedItem(GroundPlacedBase item, int globalId = -1)
        {
            // The dictionary is created on first use, so callers need no setup call.
            if (InteractiveObjectsPool == null)
            {
                InteractiveObjectsPool = new Dictionary<int, GroundPlacedBase>();
            }

            // -1 means assign automatically. For example, with the counter at 5 the item gets id 5
            // and the counter moves to 6. Indexer assignment overwrites any entry under the same
            // key.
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
            if (InteractiveObjectsPool == null)
            {
                InteractiveObjectsPool = new Dictionary<int, GroundPlacedBase>();
            }

            if (InteractiveObjectsPool.ContainsKey(item))
            {
                // The game object is read before its entry is removed, then destroyed. An unknown
                // id only logs an error.
                GameObject objToDestroy = InteractiveObjectsPool[item].gameObject;
                InteractiveObjectsPool.Remove(item);
                Object.Destroy(objToDestroy);
            }
            else
            {
                Debug.LogError("Interactive item with ID " + item + " not found");
            }
        }

        public static void ClearWorld()
        {
        }
    }
}
