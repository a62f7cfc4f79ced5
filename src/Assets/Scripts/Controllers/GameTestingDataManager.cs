/*
 * Reads an optional JSON test configuration stored under the "TestConfiguration" reference and,
 * when it is enabled, adds the listed items to the player's inventory. The constructor reads
 * GameManager.Instance and the DataManager's references immediately, so both must already exist.
 * EnableIfNeeded also needs LevelManager's player to exist.
 */
using System.Collections.Generic;
using UnityEngine;
using Controllers.MainManagers;
using Controllers.MainManagers.GameReferences;
using Models;
using Tools.WorkWithFiles;

namespace Controllers
{
    public class GameTestingDataManager
    {
        public bool Enabled { get; private set; }

        public bool BuildingModeEnabled { get; private set; }

        /// <summary>
        /// This stays null unless the reference exists and enable_test_configuration is true.
        /// </summary>
        public Dictionary<string, int> ItemsToAdd { get; private set; }

        public bool BenchmarkMode { get; private set; }

        private GameManager _gameManager;

        public GameTestingDataManager()
        {
            _gameManager = GameManager.Instance;
            LoadConfig();
        }

        private void LoadConfig()
        {
            ReferencesManager refeManager = _gameManager.DataManager.ResourcesManager.ReferencesManager;
            // Without this reference, every flag keeps its default of false.
            if (refeManager.References.ContainsKey("TestConfiguration"))
            {
                string value = refeManager.References["TestConfiguration"];
                JSONObject dataObject = new JSONObject(value, -2, false, false);

                Enabled = dataObject.GetField("enable_test_configuration").b;
                BuildingModeEnabled = dataObject.GetField("enable_test_buildings_mode").b;
                BenchmarkMode = dataObject.GetField("benchmark_mode").b;

                if (Enabled)
                {
                    // Maps item keys to counts, so {"wood": 5} gives key wood with value 5.
                    ItemsToAdd = MyJsonHelper.ConvertToDictStringInt(dataObject["items_to_add"]);
                }                
            }            
        }

        public void EnableIfNeeded()
        {
            if (Enabled)
            {

                foreach(KeyValuePair<string, int> item in ItemsToAdd)
                {
                    // Each key and count go to ItemHolderFactory.GetItem with a fixed third
                    // argument of 1f, and the result is added to the inventory.
                    _gameManager.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory.AddItem(FactoryManager.ItemHolderFactory.GetItem(item.Key, item.Value, 1f));
                }
            }
        }
    }
}
