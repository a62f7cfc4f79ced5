/*
 * Scatters world items at random points inside a zone shape and keeps them as placers that can be
 * saved and restored. A fresh spawn rolls every configured entry, and a saved zone is rebuilt from
 * its placers until the cooldown since its spawn time runs out, after which it rolls fresh.
 * Placers register with the space partitioning, which decides whether their items are shown.
 */
using System;
using System.Collections.Generic;
using Controllers.World.Base;
using Controllers.ZoneSystem.ZoneApi;
using Models;
using Models.SaveModels.SpawnZone;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Vector3 = UnityEngine.Vector3;

namespace Controllers.World.Spawn
{
	[RequireComponent(typeof(TriangulateZoneApi))]
	public class WorldItemsSpawnZone : SpawnZone
	{
		public string ZoneId;
		
		/// <summary>
		/// Hours after the recorded spawn time before a restored zone is rolled fresh.
		/// </summary>
		public float CooldownHours;

		public List<SerializedWorldItemSpawnType> SpawnList;

		private readonly List<WorldItemSpawnPlacer> _placers = new List<WorldItemSpawnPlacer>();

		private DateTime _spawnTime;
		
		private TriangulateZoneApi _zoneApi;
		
		public override void Init(GameObject rootObject)
		{
			base.Init(rootObject);

			_zoneApi = GetComponent<TriangulateZoneApi>();
		}

		public void SpawnDefault()
		{
			_spawnTime = DateTime.Now;
			
			SpawnObjects();
		}

		public void SetModel(SpawnZoneSaveModel saveModel)
		{
			TimeSpan span = DateTime.Now.Subtract(saveModel.SpawnTime);
			
			// The cooldown is compared in milliseconds; for 2 hours the threshold is 7,200,000.
			if (span.TotalMilliseconds >= CooldownHours * 3600 * 1000)
			{
				SpawnDefault();
				return;
			}
			
			// The original spawn time is kept, so the cooldown counts from the first spawn and not
			// from each load.
			_spawnTime = saveModel.SpawnTime;
			
			foreach (var placerSave in saveModel.PlacerSaveModels)
			{
				var placer = new WorldItemSpawnPlacer(placerSave);
				placer.RootObject = RootObject;
				
				placer.UpdateOwnerCluster();
				
				_placers.Add(placer);
			}
		}

		public SpawnZoneSaveModel GetSaveModel()
		{
			var result = new SpawnZoneSaveModel();

			result.SpawnTime = _spawnTime;
			result.ZoneId = ZoneId;
			result.PlacersType = "Resource";
			result.PlacerSaveModels = new List<PlacerBaseSaveModel>();

			foreach (var placer in _placers)
			{
				// Collected placers are left out, so after reload they no longer exist.
				if (placer.IsCollected)
				{
					continue;
				}

				result.PlacerSaveModels.Add(placer.GetSaveModel());
			}

			return result;
		}

		public void ManualDestory()
		{
			if (_placers != null)
			{
				foreach (var placer in _placers)
				{
					if (placer != null)
					{
						// Items return to the pool, but the placers stay in the list.
						placer.RemoveObject();
					}
				}
			}
		}

		protected override void SpawnObjects()
		{
			foreach (var spawnObject in SpawnList)
			{
				int amount = spawnObject.Amount;
				
				for (int i = 0; i < amount; ++i)
				{
					// Chance is a percentage out of 100 rolled once per unit of Amount; with
					// Amount 5 and Chance 30 about 1.5 items spawn on average.
					if (Random.Range(0f, 100f) <= spawnObject.Chance)
					{
						WorldItemSpawnPlacer placer = new WorldItemSpawnPlacer();
						var spawnPoint = _zoneApi.GetRandomPointVector3();
						placer.Position = spawnPoint;
						placer.ItemName = spawnObject.WorldItemToSpawn.ItemType;
						placer.RootObject = RootObject;
						
						// The placer is registered, and its item possibly shown, before its save
						// model is created.
						placer.UpdateOwnerCluster();
						
						placer.InitSaveModel();
						
						_placers.Add(placer);
					}
				}
			}
		}
	}
}
