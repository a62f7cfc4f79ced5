/*
 * Inspector entry giving a world item prefab, how many times to roll for it, and the chance per
 * roll.
 */
using System;
using Controllers.World.Base;
using UnityEngine;

namespace Controllers.World.Spawn
{
	[Serializable]
	public class SerializedWorldItemSpawnType
	{
		public WorldItem WorldItemToSpawn;
		public int Amount;
		public float Chance;
	}
}
