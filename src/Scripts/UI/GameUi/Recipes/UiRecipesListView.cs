/*
 * Dialog listing conversion recipes in a scrollable grid. The first ShowRecipes overload picks
 * recipes of the given types from the model data and passes them to the second, which creates one
 * row per recipe. The close handler is added on initialize and removed on close.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.ModelsManager;
using Assets.Scripts.Models;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Recipes
{
	public class UiRecipesListView : UiBaseDialogView
	{
		public GameObject CloseButton;

		public UIScrollView ScrollView;
		public UIGrid Grid;

		protected override void OnInitialize()
		{
			UIEventListener.Get(CloseButton).onClick += OnCloseButtonClicked;
		}

		public override void OnClose()
		{
			UIEventListener.Get(CloseButton).onClick -= OnCloseButtonClicked;
		}

		private void OnCloseButtonClicked(GameObject go)
		{
			Close();
		}

		/// <summary>
		/// With no types given, the list is empty and no rows are made.
		/// </summary>
		public void ShowRecipes(params ConversionRecipe.RecipeType[] recipeTypes)
		{
			var recipesList = new List<ConversionRecipe>();
			foreach (var recipe in ModelsData.ConversionRecipe)
			{
				foreach (var type in recipeTypes)
				{
					if (recipe.Value.Type == type)
					{
						recipesList.Add(recipe.Value);
						// The break stops at the first matching type, so a recipe is added once
						// even if a type is passed twice.
						break;
					}
				}
			}

			ShowRecipes(recipesList);
		}

		public void ShowRecipes(List<ConversionRecipe> recipes)
		{
			foreach (var recipe in recipes)
			{
				var recipeItem = AssetResourcesManager.AddChildFromReference(Grid.gameObject, "RecipeItem");
				recipeItem.GetComponent<UIDragScrollView>().scrollView = ScrollView;
				recipeItem.GetComponent<RecipeItemController>().ShowRecipe(recipe);
			}
			// The grid is laid out immediately, then the scroll view returns to its start.
			Grid.Reposition();
			ScrollView.ResetPosition();
		}
	}
}
