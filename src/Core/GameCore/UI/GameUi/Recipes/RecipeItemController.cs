/*
 * Fills one recipe row with the result item's icon and one ingredient view per ingredient. Each
 * ingredient view is created as a child of the grid and given its item and amount. The result icon
 * comes from the first entry of ResultItems, or from ItemBase.ItemBaseNull when the recipe is null
 * or has no results. The icon's height is read before the sprite changes and applied again
 * afterwards, so a new sprite keeps the slot's size.
 */
using System.Collections.Generic;
using Controllers;
using Models;
using Models.Items;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.Recipes
{
    public class RecipeItemController : MonoBehaviour
    {
        [SerializeField] private UISprite _resultItemIcon;
        [SerializeField] private UIGrid _recipeItemsGrid;

        public void ShowRecipe(ConversionRecipe recipe)
        {
            // Captures the slot height before SetSprite replaces the sprite.
            int size = _resultItemIcon.height;
            GameHelper.SetSprite(_resultItemIcon, GetMainItemProcessing(recipe).BaseProperties.Icon);
            GameHelper.SetSpriteSizeByHeight(_resultItemIcon, size, size);

            foreach (KeyValuePair<string, int> ingredient in recipe.Ingredients)
            {
                RecipeItemIngredientView ingredientItemView = CreateIngredientItem();
                ingredientItemView.SetItem(FactoryManager.ItemBasePool.GetItem(ingredient.Key), ingredient.Value);
            }
            // Flags the grid to reposition on its next update, after all ingredient children
            // exist.
            _recipeItemsGrid.repositionNow = true;
        }

        private RecipeItemIngredientView CreateIngredientItem()
        {
            GameObject ingredientItemView =
                AssetResourcesManager.AddChildFromReference(_recipeItemsGrid.gameObject, "RecipeItemIngredientView");
            RecipeItemIngredientView ingredientItemController = ingredientItemView.GetComponent<RecipeItemIngredientView>();
            return ingredientItemController;
        }

        /// <summary>
        /// Get Processing item description
        /// </summary>
        /// <param name="recipe"></param>
        /// <returns></returns>
        private ItemBase GetMainItemProcessing(ConversionRecipe recipe)
        {
            if (recipe != null)
            {
                // The loop returns on its first pass, so only the first result item is used.
                foreach (var item in recipe.ResultItems)
                {
                    return FactoryManager.ItemBasePool.GetItem(item.Key);
                }
            }

            return ItemBase.ItemBaseNull;
        }
    }
}
