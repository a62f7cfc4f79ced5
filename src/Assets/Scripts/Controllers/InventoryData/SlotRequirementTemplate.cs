/*
 * Reads a slot requirement from JSON, a list of allowed item names plus failure text and icon, and
 * looks up loaded templates by name.
 */
using System.Collections.Generic;
using Controllers.MainManagers;
using Models;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.InventoryData {
    public class SlotRequirementTemplate {
        public SlotRequirementTemplate(JSONObject json) {
            ItemNames = json.GetListStringField("item_names");
            // Text and icon default to empty strings when their fields are absent.
            LocalizedOnFailureText = json.GetStringField("localized_on_failure_text", string.Empty);
            Icon = json.GetStringField("requirement_icon", string.Empty);
        }

        public List<string> ItemNames { get; private set; }
        public string LocalizedOnFailureText { get; private set; }
        public string Icon { get; private set; }

        public bool Check(string itemName) {
            return ItemNames.Contains(itemName);
        }

        /// <summary>
        /// Returns null after logging an error for an unknown name, so callers must check the
        /// result.
        /// </summary>
        public static SlotRequirementTemplate GetTemplate(string name) {
            if (ModelsManager.ModelsData.SlotRequirements.ContainsKey(name)) {
                return ModelsManager.ModelsData.SlotRequirements[name];
            } else {
                Debug.LogError("SlotRequirementTemplate " + name + " NOT FOUND");
                return null;
            }
        }
    }
}
