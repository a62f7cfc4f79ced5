/*
 * Dialog that lists every conversion recipe of a given type. The public ShowRecipes keeps each
 * recipe whose Types contain the requested type, and the private overload creates one "RecipeItem"
 * view per match under the grid. The close handler is attached on initialize and removed on close.
 */
using System.Collections.Generic;
using UI.UiBaseControllers;
using Models;
using Models.Items;
using UI.UiHelpScripts;
using UnityEngine;
using Controllers;

namespace UI.GameUi.Recipes
{
	public class UiRecipesListView : UiBaseDialogView
	{
		public GameObject CloseButton;
		public UIScrollView ScrollView;
		public UIGrid Grid;

		protected override void OnInitialize()
		{
			base.OnInitialize();
			UIEventListener.Get(CloseButton).onClick += OnCloseButtonClicked;
		}

		public override void OnClose()
		{
			base.OnClose();
			UIEventListener.Get(CloseButton).onClick -= OnCloseButtonClicked;
		}

		private void OnCloseButtonClicked(GameObject go)
		{
		    Close();
		}

		public void ShowRecipes(ConversionRecipe.RecipeType recipeType)
		{
			List<ConversionRecipe> recipes = new List<ConversionRecipe>();

			// The list follows the enumeration order of the ConversionRecipe collection in the
			// models data.
			foreach (var recipe in Controllers.MainManagers.ModelsManager.ModelsData.ConversionRecipe)
			{
				if (recipe.Value.Types.Contains(recipeType))
				{
					recipes.Add(recipe.Value);
				}
			}

			ShowRecipes(recipes);
		}

		private void ShowRecipes(List<ConversionRecipe> recipes)
		{
			foreach (var recipe in recipes)
			{
				GameObject recipeItemView = AssetResourcesManager.AddChildFromReference(Grid.gameObject, "RecipeItem");
				// Lets drags that start on a row scroll the dialog's list.
				recipeItemView.GetComponent<UIDragScrollView>().scrollView = ScrollView;
				recipeItemView.GetComponent<RecipeItemController>().ShowRecipe(recipe);
			}
			// Lays the grid out once, after all rows are added, and then resets the scroll
			// position.
			Grid.Reposition();
			ScrollView.ResetPosition();
		}
	}
}
