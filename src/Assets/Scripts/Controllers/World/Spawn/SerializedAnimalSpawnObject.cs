/*
 * Inspector-editable entry naming an animal type with an amount and a chance.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Spawn
{
    [Serializable]
    public class SerializedAnimalSpawnObject
    {
        public AnimalType SpawnableAnimal;
        public int Amount;

        public float Chance;
    }
}
