/*
 * Reads the legacy local user data JSON held by the network API and turns it into one-time
 * rewards. ScanAndReturnLegacySaveItems decrypts the saved game and tallies item amounts from the
 * player's inventories and the main-island constructions into a dictionary keyed by item name. It
 * then writes a flag back into the legacy data so later scans find nothing new. RestoreMoney
 * separately returns the stored money value and flags the data in the same way. The two methods
 * use separate flags, so each one takes effect once, independently of the other.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Constructions;
using Assets.Scripts.Network;
using Assets.Scripts.Tools.WorkWithFiles;
using Assets.Scripts.UI.Localization;

namespace Assets.Scripts.Controllers
{
    public class LegacySavedGameConverter
    {
        /// <summary>
        /// Accumulates item totals across all scans and is never cleared, so repeated calls on the
        /// same instance return the same dictionary with any earlier counts kept.
        /// </summary>
        private Dictionary<string, int> _scannedLegacyItems = new Dictionary<string, int>();

        public Dictionary<string, int> ScanAndReturnLegacySaveItems()
        {
            ScanLegacySave();
            return _scannedLegacyItems;
        }

        public int RestoreMoney()
        {
            NetworkApi networkApi = GameManager.Instance.DataManager.NetworkPart.NetworkApi;
            string legacyData = networkApi.LocalUserDataLegacy;
            if (string.IsNullOrEmpty(legacyData) == false)
            {
                JSONObject parsedObject = new JSONObject(legacyData);
                // Money is restored only when it is present and non-empty and has not been flagged
                // yet; in every other case the method returns 0.
                if (parsedObject.HasField("Money") && parsedObject["Money"].IsNull == false && string.IsNullOrEmpty(parsedObject["Money"].str) == false && parsedObject.HasField("AlreadyRestoredPlayerMoney") == false)
                {
                    string playerMoney = parsedObject["Money"].str;
                    // The flag is written back before parsing, so even a value that fails to parse
                    // is consumed and will not be offered again.
                    parsedObject.AddField("AlreadyRestoredPlayerMoney", true);
                    networkApi.LocalUserDataLegacy = parsedObject.ToString();
                    int resultPlayerMoney = 0;
                    try
                    {
                        // Any parse failure, for example "12.5" or a value beyond the int range,
                        // leaves the result at 0.
                        resultPlayerMoney = Convert.ToInt32(playerMoney);
                    }
                    catch
                    {
                        //Just avoid parsing problems
                    }
                    return resultPlayerMoney;
                }
            }
            return 0;
        }

        private void ScanLegacySave()
        {
            NetworkApi networkApi = GameManager.Instance.DataManager.NetworkPart.NetworkApi;

            string legacyData = networkApi.LocalUserDataLegacy;
            if (string.IsNullOrEmpty(legacyData) == false)
            {
                JSONObject parsedObject = new JSONObject(legacyData);
                // The saved game is stored as an encrypted string, and the AlreadyConvertedToMoney
                // flag keeps the same save from being counted twice.
                if (parsedObject.HasField("SaveData") && parsedObject["SaveData"].IsNull == false && string.IsNullOrEmpty(parsedObject["SaveData"].str) == false && parsedObject.HasField("AlreadyConvertedToMoney") == false)
                {
                    JSONObject decodedSavedObject = new JSONObject(AES.Decrypt(parsedObject["SaveData"].str, "AES_KEY_PLACEHOLDER"));
                    if (decodedSavedObject.HasField("PlayerSaveModel") && decodedSavedObject["PlayerSaveModel"].HasField("PlayerInventory"))
                    {
                        JSONObject mainNode = decodedSavedObject["PlayerSaveModel"]["PlayerInventory"];
                        // Bag, quick slots and equipment all feed the same totals, so the order of
                        // these scans does not change the result.
                        ScanInventory("BagInventorySaveModel", mainNode);
                        ScanInventory("QuickSlotsInventorySaveModel", mainNode);
                        ScanInventory("EquipmentInventorySaveModel", mainNode);
                    }
                    ScanLearnedBlueprints("LearnedBlueprints", decodedSavedObject["PlayerSaveModel"]);

                    if (decodedSavedObject.HasField("AllScenesSaveModel") && decodedSavedObject["AllScenesSaveModel"].HasField("ScenesData") && decodedSavedObject["AllScenesSaveModel"]["ScenesData"].HasField("MainIsland"))
                    {
                        JSONObject mainNode = decodedSavedObject["AllScenesSaveModel"]["ScenesData"]["MainIsland"];
                        ScanConstructions("ConstructionObjects", mainNode);
                        ScanConstructions("GroundItems", mainNode);
                        ScanConstructions("GardenBeds", mainNode);
                    }

                    // The flag is set even when neither the inventory nodes nor the island nodes
                    // existed, so the conversion is consumed whatever was found.
                    parsedObject.AddField("AlreadyConvertedToMoney", true);
                    networkApi.LocalUserDataLegacy = parsedObject.ToString();
                }
            }
        }

        private void ScanConstructions(string constructionobjectsNode, JSONObject allScenesSaveModelJson)
        {
            if (allScenesSaveModelJson.HasField(constructionobjectsNode))
            {
                JSONObject constructionObjectsNode = allScenesSaveModelJson[constructionobjectsNode];
                // Each construction, ground item or garden bed counts as exactly one of its base
                // item.
                foreach (JSONObject constructionObject in constructionObjectsNode.list)
                {
                    AddItem(constructionObject["BaseItemName"].str, 1);
                }
            }
        }

        private void ScanInventory(string inventoryNode, JSONObject playerInventoryJson)
        {
            if (playerInventoryJson.HasField(inventoryNode))
            {
                JSONObject inventoryNodeJson = playerInventoryJson[inventoryNode];
                if (inventoryNodeJson.HasField("Slots"))
                {
                    JSONObject slotsNode = inventoryNodeJson["Slots"];
                    foreach (JSONObject slot in slotsNode.list)
                    {
                        JSONObject slotItem = slot["PlacedItem"];
                        // Slots whose placed item is the string "empty" are skipped; filled slots
                        // contribute their stored Amount, truncated to an int.
                        if (slotItem.IsString == false || slotItem.str != "empty")
                            AddItem(slotItem["ItemName"].str, (int)slotItem["Amount"].n);
                    }
                }
            }
        }

        private void ScanLearnedBlueprints(string learnedblueprintsNode, JSONObject playerInventoryJson)
        {
            if (playerInventoryJson.HasField(learnedblueprintsNode))
            {
                JSONObject learnedBlueprintsNode = playerInventoryJson[learnedblueprintsNode];
                foreach (JSONObject blueprint in learnedBlueprintsNode.list)
                {
                }
            }
        }

        /// <summary>
        /// Sums the amounts for each item name; for example, 3 from the bag and 2 from the quick
        /// slots give a total of 5.
        /// </summary>
        private void AddItem(string itemName, int amount)
        {
            if (_scannedLegacyItems.ContainsKey(itemName))
                _scannedLegacyItems[itemName] += amount;
            else
                _scannedLegacyItems[itemName] = amount;
        }
    }
}
