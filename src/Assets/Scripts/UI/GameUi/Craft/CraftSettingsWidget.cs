/*
 * Groups the craft setup widgets (amount control, details, recipe and craft button). On each
 * UpdateView it reads the player's current craftable item and level to decide which widgets are
 * shown. An item above the player's level hides the amount, details and recipe widgets. A
 * reachable but still locked item shows only the recipe, and an unlocked item also shows amount
 * and details. Initialize must run before UpdateView.
 */
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.Map;
using Models.Items;
using UI.GameUi.HUD;
using UnityEngine;

namespace UI.GameUi.Craft
{
    /// <summary>
    /// Класс - который устанавливает выбранный предмет крафта, выдает его значения количества и состояние кнопки
    /// </summary>
    public class CraftSettingsWidget : UiBaseWidget
    {
        [SerializeField] private CraftAmountControlWidget _amountControlWidget;
        [SerializeField] private CraftDetailsInfoWidget _detailsInfoWidget;
        [SerializeField] private CraftRecipeIngredientsView _recipeIngredientsView;
        [SerializeField] private CraftButtonView _buttonView;

        protected override void OnInitialize()
        {
           _amountControlWidget.Initialize( );
            _detailsInfoWidget.Initialize();
            _recipeIngredientsView.Initialize();
            _buttonView.Initialize();    
        }        

        public void UpdateView()
        {
            // The craft button is refreshed whatever the item's level or unlock state.
            _buttonView.UpdateView( );

            GlobalPlayerController playerController = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController;
            var playerLevel = playerController.PlayerSkillsController.PlayerLevel;
            var craftController = playerController.CraftController;
            // The current item is used without a null check, so this view expects the controller
            // to always have one selected.
            CraftableItem craftableItem = craftController.GetCurrentCraftableItem();

            // Example: LevelToUnlock 5 at player level 5 passes; at level 4 the three info widgets
            // are disabled.
            if ( ( craftableItem.LevelToUnlock <= playerLevel ) )
            {
                if ( craftableItem.Unlocked )
                {
                    _amountControlWidget.Enable( );
                    _amountControlWidget.UpdateView();
                    _detailsInfoWidget.Enable( );
                    // The last argument is true only while a workbench is set on the controller.
                    _detailsInfoWidget.UpdateView(craftableItem, craftController.GetCurrentCraftSpeedCoeff(), craftController.CurrentWorkbench != null);
                }
                else
                {
                    _amountControlWidget.Disable( false );
                    _detailsInfoWidget.Disable( false );
                }
  
                _recipeIngredientsView.Enable( );
                // Enabled first, but SetItem disables it again when the item's recipe is
                // uninitialized or empty.
                _recipeIngredientsView.SetItem( craftableItem );
            }
            else
            {
                _amountControlWidget.Disable( false );
                _detailsInfoWidget.Disable( false );
                _recipeIngredientsView.Disable( false );
            }
        }
        
        
    }
}
