/*
 * Inspector entry that pairs a resource producer type with an amount and a chance.
 */
using System;
using Models;

namespace Controllers.World.Spawn
{
	[Serializable]
	public class SerializedResourceProducerSpawnType
	{
		public ResourceProducerType ResourceProducerPlacerType;
		public int Amount;
		public float Chance;
	}
}
