/*
 * Holds one slot requirement read from JSON: a list of allowed item names plus a failure text and
 * an icon. Check tests whether a given item name is in that list, and GetTemplate fetches a shared
 * template by name from the loaded models data.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Controllers.InventoryData
{
    public class SlotRequirementTemplate
    {
        public SlotRequirementTemplate(JSONObject json)
        {
            ItemNames = json.GetListStringField("item_names");
            LocalizedOnFailureText = json.GetStringField("localized_on_failure_text");
            Icon = json.GetStringField("requirement_icon");
        }

        public List<string> ItemNames { get; private set; }
        public string LocalizedOnFailureText { get; private set; }
        public string Icon { get; private set; }

        public bool Check(string itemName)
        {
            return ItemNames.Contains(itemName);
        }

        public static SlotRequirementTemplate GetTemplate(string name)
        {
            // The key is checked first, so a missing name logs an error and returns null instead
            // of throwing; callers must handle a null template.
            if (ModelsManager.ModelsData.SlotRequirements.ContainsKey(name))
                return ModelsManager.ModelsData.SlotRequirements[name];

            Debug.LogError("SlotRequirementTemplate " + name + " NOT FOUND");
            return null;
        }
    }
}
