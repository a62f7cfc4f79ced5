/*
 * Shows a craft recipe's materials in a fixed pool of item views. Each view gets the item, the
 * amount required and how many of that item the player's inventory holds.
 */
using System.Collections.Generic;
using Models;
using Models.Items;
using UI.GameUi.HUD;
using UnityEngine;

namespace UI.GameUi.Craft {
	public class CraftRecipeView : UiBaseWidget {
		public List<CraftRecipeItemView> RecipeItemViewList;

		protected override void OnInitialize() {
			foreach (var recipeItemView in RecipeItemViewList) {
				recipeItemView.gameObject.SetActive(false);
			}
		}

		public void SetItemRecipe(Dictionary<string, int> recipeDictionary, int itemCraftAmount) {
			var index = 0;
			// All views are hidden first, so leftovers from a longer previous recipe disappear.
			foreach (var recipeItemView in RecipeItemViewList) {
				recipeItemView.gameObject.SetActive(false);
			}

			foreach (var material in recipeDictionary) {
				int amountInInventory = GameManager.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName(material.Key);
				ItemBase item = FactoryManager.ItemBasePool.GetItem(material.Key);
				// Materials beyond the pool size are skipped. Amounts scale with the craft count;
				// e.g. 2 per craft at amount 3 shows 6 required.
				if (RecipeItemViewList.Count > index) {
					RecipeItemViewList[index].SetItem(item, material.Value * itemCraftAmount, amountInInventory);
					RecipeItemViewList[index].gameObject.SetActive(true);
				}
				index++;
			}
		}
	}
}
