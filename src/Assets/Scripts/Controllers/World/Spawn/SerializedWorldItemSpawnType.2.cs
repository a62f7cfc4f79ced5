/*
 * Serializable entry that pairs a world item to spawn with an amount and a chance.
 */
using System;
using UnityEngine;

using Assets.Scripts.Controllers.World.Base;

namespace Assets.Scripts.Controllers.World.Spawn
{
    [Serializable]
    public class SerializedWorldItemSpawnType
    {
        public WorldItem WorldItemToSpawn;
        public int Amount;

        public float Chance;
    }
}
