/*
 * A craft entry that wraps an item. It copies the unlock level, the skill point cost and the
 * default unlock flag from the item's craft properties, and tracks the chosen batch amount, which
 * starts at 1.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.MainManagers.EventBus;
using Assets.Scripts.Controllers.MainManagers.EventBus.Messages;
using Assets.Scripts.Models.CraftModels;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.UI.Windows;
using Logic;
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers
{
	public class CraftableItem
	{
		public CraftableItem(ItemBase item)
		{
			Item = item;
			Amount = 1;
			LevelToUnlock = item.CraftProperties.PlayerLevelRequirement;
			SkillPointsToUnlock = item.CraftProperties.SkillPointsToUnlock;
			Unlocked = item.CraftProperties.UnlockedByDefault;
		}
		
		public ItemBase Item { get; private set; }
		public int Amount { get; private set; }
		public int LevelToUnlock { get; private set; }
		public int SkillPointsToUnlock { get; private set; }
		public bool Unlocked { get; private set; }

		/// <summary>
		/// No bounds are checked here. The craft controller rechecks resources against the new
		/// amount after setting it.
		/// </summary>
		public void SetAmount(int amount)
		{
			Amount = amount;
		}

		public void Unlock()
		{
			Unlocked = true;
		}
		
		public string GetItemCraftCategory()
		{
			return Item.CraftProperties.CraftCategory;
		}
	}
}
