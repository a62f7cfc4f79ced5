/*
 * Inspector-editable spawn entry; ResourceProducersSpawnZone makes Amount rolls, each passing when
 * a 0–100 roll is at most Chance.
 */
using System;
using UnityEngine;

using Assets.Scripts.Models;

namespace Assets.Scripts.Controllers.World.Spawn
{
    [Serializable]
    public class SerializedResourceProducerSpawnType
    {
        public ResourceProducerType ResourceProducerPlacerType;
        public int Amount;

        public float Chance;
    }
}
