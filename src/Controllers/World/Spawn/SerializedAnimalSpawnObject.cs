/*
 * Serializable entry that pairs an animal type with an integer amount and a float chance.
 */
using System;
using Models;

namespace Controllers.World.Spawn
{
    [Serializable]
    public class SerializedAnimalSpawnObject
    {
        public AnimalType SpawnableAnimal;
        public int Amount;
        public float Chance;
    }
}
