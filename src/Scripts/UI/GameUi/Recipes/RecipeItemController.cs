/*
 * Fills one recipe row: the result item's icon plus one ingredient view per ingredient, created as
 * children of a grid.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.ModelsManager;
using Assets.Scripts.Models;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Recipes
{
	public class RecipeItemController : MonoBehaviour
	{
		[SerializeField]
		private UISprite _resultItemIcon;

		[SerializeField]
		private UIGrid _recipeItemsGrid;

		public void ShowRecipe(ConversionRecipe recipe)
		{
			// The icon's height is read before the sprite is swapped and passed to
			// SetSpriteSizeByHeight as both size values.
			var size = _resultItemIcon.height;

			_resultItemIcon.spriteName = ModelsData.AllItems[recipe.ResultName].BaseProperties.Icon;
			GameHelper.SetSpriteSizeByHeight(_resultItemIcon, size, size);

			foreach (var ingredient in recipe.Ingredients)
			{
				var recipeItemIngredient = CreateIngredientItem();
				// Each ingredient's key is an item name and its value is the amount required.
				recipeItemIngredient.SetItem(ItemBasePool.GetItem(ingredient.Key), ingredient.Value);
			}
			// repositionNow makes the grid lay out the new children on its next update instead of
			// right away.
			_recipeItemsGrid.repositionNow = true;
		}

		private RecipeItemIngredientView CreateIngredientItem()
		{
			var recipeItem = AssetResourcesManager.AddChildFromReference(_recipeItemsGrid.gameObject, "RecipeItemIngredientView");
			var component = recipeItem.GetComponent<RecipeItemIngredientView>();
			return component;
		}
	}
}
