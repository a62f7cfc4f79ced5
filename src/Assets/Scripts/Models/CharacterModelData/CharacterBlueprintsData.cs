/*
 * Keeps the item names of learned blueprints. Adding one at a time never stores a name twice,
 * while SetLearnedBlueprints replaces the whole list.
 */
using System.Collections.Generic;

namespace Models.CharacterModelData
{
    /// <summary>
    /// The blueprints (item names) that the character has learned.
    /// </summary>
    public class CharacterBlueprintsData
    {
        public List<string> UnlockedItems { get; private set; }

        public CharacterBlueprintsData()
        {
            UnlockedItems = new List<string>();
        }

        public void AddLearnedBlueprint(string itemName)
        {
            if (!UnlockedItems.Contains(itemName))
            {
                UnlockedItems.Add(itemName);
            }
        }

        /// <summary>
        /// Copies the list, so later changes to the caller's list don't reach this one. Any
        /// duplicates in the given list are kept.
        /// </summary>
        public void SetLearnedBlueprints(List<string> itemNames)
        {
            UnlockedItems = new List<string>(itemNames);
        }
    }
}
