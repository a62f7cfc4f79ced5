/*
 * Parses the "TestConfiguration" reference text as JSON when constructed, reading three flags and,
 * only when testing is enabled, an item list. EnableIfNeeded later adds those items to the
 * player's inventory. If the reference is absent, all flags stay false and ItemsToAdd stays null;
 * the Enabled guard keeps the loop from reaching the null dictionary.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers.GameReferences;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Controllers
{
	public class GameTestingDataManager
	{
		public bool Enabled { get; private set; }
		public bool BuildingModeEnabled { get; private set; }
		public bool BenchmarkMode { get; private set; }
		public Dictionary<string, int> ItemsToAdd { get; private set; }

		private GameManager _gameManager;

		/// <summary>
		/// GameManager.Instance and its references must already exist, since LoadConfig runs
		/// immediately.
		/// </summary>
		public GameTestingDataManager()
		{
			_gameManager = GameManager.Instance;

			LoadConfig();
		}

		private void LoadConfig()
		{
			var refManager = _gameManager.DataManager.ResourcesManager.ReferencesManager;
			if (refManager.References.ContainsKey("TestConfiguration"))
			{
				var currentString = refManager.References["TestConfiguration"];
				var json = new JSONObject(currentString);

				Enabled = json.GetField("enable_test_configuration").b;
				BuildingModeEnabled = json.GetField("enable_test_buildings_mode").b;
				BenchmarkMode = json.GetField("benchmark_mode").b;

				if (Enabled)
				{
					// Each entry maps an item key to a count, and EnableIfNeeded later passes both
					// to GetItem, e.g. "wood": 5 becomes GetItem("wood", 5).
					ItemsToAdd = MyJsonHelper.ConvertToDictStringInt(json["items_to_add"]);
				}
			}
		}

		/// <summary>
		/// Needs a loaded level with a player, because it reaches the inventory through
		/// LevelManager.
		/// </summary>
		public void EnableIfNeeded()
		{
			if (Enabled)
			{
				foreach (var kvp in ItemsToAdd)
				{
					_gameManager.DataManager.MainGameLogic.LevelManager.Player.InventoryController.PlayerInventory.AddItem(ItemHolderFactory.GetItem(kvp.Key, kvp.Value));
				}
			}
		}
	}
}
