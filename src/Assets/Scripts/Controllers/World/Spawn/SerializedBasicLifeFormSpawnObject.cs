using System;
using Controllers.World.BasicLifeForms;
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
