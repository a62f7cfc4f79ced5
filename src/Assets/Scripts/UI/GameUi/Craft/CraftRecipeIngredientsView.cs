/*
 * Lists the ingredients of a craftable item's recipe, using a fixed pool of six views created once
 * under a grid at initialization. SetItem disables the whole widget when the item's recipe is
 * uninitialized or empty. Otherwise it fills views in dictionary order with the required amount
 * times the craft amount and the player's inventory count, and disables the unused trailing views.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.Characters.PlayerControllers;
using static Models.FactoryManager;
using Models.Items;
using UI.GameUi.HUD;
using UnityEngine;

namespace UI.GameUi.Craft
{
    public class CraftRecipeIngredientsView : UiBaseWidget
    {
        [SerializeField] private UIGrid _recipeItemsGrid;

        private List<CraftRecipeItemView> _recipeItemViewList;
        /// <summary>
        /// Pool size; recipes with more entries show only the first six.
        /// </summary>
        private const int MAX_RECIPE_ITEMS = 6;


        protected override void OnInitialize()
        {
            InstantiateRecipeItemViews( );
        }

        // Добавляем значки ресурсов рецепта по максимуму
        private void InstantiateRecipeItemViews()
        {
            // The pool is built once, so a second initialization would replace the list and add
            // six more children to the grid.
            _recipeItemViewList = new List<CraftRecipeItemView>();

            for ( var i = 0; i < MAX_RECIPE_ITEMS; i++ )
            {
                var itemViewGO = AssetResourcesManager.AddChildFromReference( _recipeItemsGrid.gameObject, "CraftRecipeContentItemView" );
                var craftItemRecipeComponent = itemViewGO.GetComponent<CraftRecipeItemView>();
                _recipeItemViewList.Add( craftItemRecipeComponent );
            }            
        }
        

        public void SetItem( CraftableItem craftableItem )
        {
            var item = craftableItem.Item;
            var amount = craftableItem.Amount;
            SetItem( item, amount );
        }

        public void SetItem( ItemBase item, int amount )
        {
            if ( ( item.CraftProperties.Initialized ) && ( item.CraftProperties.Recipe.Count > 0 ) )
            {
                SetItemRecipe( item.CraftProperties.Recipe, amount );
                // Asks the grid to re-lay out its children on its next update, since view contents
                // changed.
                _recipeItemsGrid.repositionNow = true;
                Enable();
            }
            else
            {
                Disable( false );
            }
        }

        public void SetItemRecipe( Dictionary<string, int> recipeDictionary, int itemCraftAmount )
        {
            // Example: 6 views and a 4-entry recipe give 2, so views at indexes 5 and 4 (Count - 1
            // and Count - 2) are disabled; the first four are re-enabled by their SetItem below.
            var viewMinusRecipe = _recipeItemViewList.Count - recipeDictionary.Count;

            //  рецепт меньше - выключаем ненужные
            if ( viewMinusRecipe > 0 )
            {
                for ( var i = 1; i <= viewMinusRecipe; i++ )
                {
                    var recipeView = _recipeItemViewList[_recipeItemViewList.Count - i];
                    recipeView.Disable();
                }
            }

            var iViewCount = 0;
            foreach ( var itemRecipe in recipeDictionary )
            {
                // The inventory count is read fresh for every ingredient on each call.
                var amountInInventory = GameManager.DataManager.MainGameLogic.LevelManager.Player.GlobalPlayer.InventoryController.PlayerInventory.GetAmountResourceByName(itemRecipe.Key);

                var item = ItemBasePool.GetItem(itemRecipe.Key);

                //  сетапим 
                if ( _recipeItemViewList.Count > iViewCount)
                {
                    // Entries beyond the pool are skipped, but iViewCount still counts them.
                    var recipeView = _recipeItemViewList[iViewCount];
                    // Example: 3 units per craft and a craft amount of 4 show 12 as the required
                    // amount.
                    recipeView.SetItem( item, itemRecipe.Value*itemCraftAmount, amountInInventory );
                }

                iViewCount++;
            }
        }

    }
}
