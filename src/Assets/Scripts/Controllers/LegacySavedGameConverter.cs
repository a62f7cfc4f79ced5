/*
 * Reads the legacy user data from NetworkApi, decrypts its embedded save, and collects item names
 * and amounts from it with regular expressions into one dictionary. Each step is guarded by a flag
 * written back into the same JSON, so a later call that finds the flag returns nothing new.
 * Certain old items are converted into gasoline_cell before counting.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Controllers.InventoryData;
using Models;
using Network;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers {
    public class LegacySavedGameConverter {
        private Dictionary<string, int> _scannedLegacyItems = new Dictionary<string, int>();

        /// <summary>
        /// Returns the instance's own dictionary, so a second call on the same instance returns the
        /// totals gathered so far.
        /// </summary>
        public Dictionary<string, int> ScanAndReturnLegacySaveItems() {
            ScanLegacySave();
            return _scannedLegacyItems;
        }

        public int RestoreMoney() {
            NetworkApi networkApi = GameManager.Instance.DataManager.NetworkPart.NetworkApi;
            string localUserData = networkApi.LocalUserDataLegacy;

            if (!string.IsNullOrEmpty(localUserData)) {
                JSONObject json = new JSONObject(localUserData);
                // Requires a non-empty Money string and the absence of the restore flag; otherwise
                // 0 is returned.
                if (json.HasField("Money") && !json["Money"].IsNull && !string.IsNullOrEmpty(json["Money"].str) && !json.HasField("AlreadyRestoredPlayerMoney")) {
                    string money = json["Money"].str;
                    // The flag is stored before parsing, so a Money string that Convert.ToInt32
                    // rejects yields 0 and is not read again.
                    json.AddField("AlreadyRestoredPlayerMoney", true);
                    networkApi.LocalUserDataLegacy = json.ToString();
                    int moneyValue = 0;
                    try {
                        moneyValue = Convert.ToInt32(money);
                    } catch {
                    }
                    return moneyValue;
                }
            }

            return 0;
        }

        private void ScanLegacySave() {
            NetworkApi networkApi = GameManager.Instance.DataManager.NetworkPart.NetworkApi;
            string localUserData = networkApi.LocalUserDataLegacy;

            if (!string.IsNullOrEmpty(localUserData)) {
                JSONObject json = new JSONObject(localUserData);
                if (json.HasField("SaveData") && !json["SaveData"].IsNull && !string.IsNullOrEmpty(json["SaveData"].str) && !json.HasField("AlreadyConverted3.0.3")) {
                    string saveDataJSRaw = json["SaveData"].str;
                    // The SaveData string is AES-encrypted and is decrypted here with a fixed key
                    // before the regex scans.
                    string saveDataJS = AES.Decrypt(saveDataJSRaw, "LEGACY_SAVE_KEY_PLACEHOLDER");
                    // Construction objects are counted one per BaseItemName occurrence.
                    FindConstructionObjects(saveDataJS);
                    FindSlotItems(saveDataJS);
                    json.AddField("AlreadyConverted3.0.3", true);
                    networkApi.LocalUserDataLegacy = json.ToString();
                }
            }
        }

        private void FindConstructionObjects(string js) {
            MatchCollection matches = Regex.Matches(js, "\"BaseItemName\"\\s?:\\s?\"(.+?)\"");
            if (matches.Count > 0) {
                foreach (Match match in matches) {
                    AddItem(match.Groups[1].Value, 1);
                }
            }
        }

        private void FindSlotItems(string js) {
            // Captures an ItemName followed, across optional whitespace and line breaks, by its
            // Amount; e.g. "ItemName": "wood", then "Amount": 5, on the next line adds 5 wood.
            MatchCollection matches = Regex.Matches(js, "\"ItemName\"\\s?:\\s?\"(.+?)\",\\t*?\\r*?\\n*?\\s*?\"Amount\"\\s?:\\s?(\\d+)?,");
            if (matches.Count > 0) {
                foreach (Match match in matches) {
                    AddItem(match.Groups[1].Value, Convert.ToInt32(match.Groups[2].Value));
                }
            }
        }

        private void AddItem(string itemName, int amount) {
            if (!CheckAndAddExtraItem(itemName, amount)) {
                AddItemToDictionary(itemName, amount);
            }
        }

        /// <summary>
        /// Returns true when the name was converted; e.g. 3 gas_can_medium become 60 gasoline_cell
        /// and 2 fuel_cell become 2 gasoline_cell, and neither original name is recorded.
        /// </summary>
        private bool CheckAndAddExtraItem(string itemName, int amount) {
            if (itemName == "fuel_cell") {
                AddItemToDictionary("gasoline_cell", amount);
                return true;
            }

            if (itemName == "gas_can_medium") {
                AddItemToDictionary("gasoline_cell", 20 * amount);
                return true;
            }

            return false;
        }

        private void AddItemToDictionary(string itemName, int amount) {
            // Repeated names accumulate, so totals from construction objects and slots merge.
            if (_scannedLegacyItems.ContainsKey(itemName)) {
                _scannedLegacyItems[itemName] += amount;
            } else {
                _scannedLegacyItems[itemName] = amount;
            }
        }
    }
}
