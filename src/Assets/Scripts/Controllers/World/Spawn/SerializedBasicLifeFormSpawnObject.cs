/*
 * Inspector entry that pairs a basic life form type with an amount and a chance.
 */
using System;
using UnityEngine;

namespace Controllers.World.Spawn
{
	[Serializable]
	public class SerializedBasicLifeFormSpawnObject
	{
		public BasicLifeFormType SpawnableBasicLifeForm;
		public int Amount;
		public float Chance;
	}
}
