/*
 * Pops up a building's name, construction progress and up to two required resources, then hides
 * itself after about two seconds. RefreshBuildingState fills the view and restarts the timer, and
 * OnUpdate counts the timer down each frame before disabling. Repeated refreshes keep it visible.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using System.Collections.Generic;
    using Controllers.World.BaseBuildings;
    using Recipes;
    using UnityEngine;
    using UiBaseControllers;

    public class UiBaseBuildingStateInfo : UiBaseWidget
    {
        public UILabel BuildingNameLabel;

        public UISprite ConstructionProgressFilledSprite;

        public BaseBuildingRecipeItem FirestRecipeItem;

        public BaseBuildingRecipeItem SecondRecipeItem;

        /// <summary>
        /// Seconds left before auto-hide; RefreshBuildingState resets it to 2.
        /// </summary>
        private float _showTime;

        #region Overrides

        protected override void OnInitialize()
        {
            Disable();
        }

        public void RefreshBuildingState(BaseBuilding building)
        {
            // The building name is treated as a localization key.
            BuildingNameLabel.text = Localization.Get(building.GetBuildingName());
            ConstructionProgressFilledSprite.fillAmount = building.GetConstructionProgress();
            ShowRecipes(building);
            _showTime = 2;
            Enable();
        }

        /// <summary>
        /// While time remains, the widget only decrements the timer. Once it reaches zero or below,
        /// the widget disables itself once, because the activeSelf check stops repeated Disable
        /// calls on later frames.
        /// </summary>
        protected override void OnUpdate(float timeDelta)
        {
            if (_showTime > 0)
            {
                _showTime -= timeDelta;
                return;
            }

            if (Root.activeSelf)
            {
                Disable();
            }
        }

        /// <summary>
        /// Uses each recipe item's enabled flag to mark a taken slot. Both slots are cleared first,
        /// then entries fill the first slot and then the second, in dictionary enumeration order.
        /// Entries beyond the second are ignored. An empty dictionary leaves both slots disabled.
        /// </summary>
        private void ShowRecipes(BaseBuilding building)
        {
            Dictionary<string,string> constructionRecipe = building.GetConstructionResourcesState();
            FirestRecipeItem.enabled = false;
            SecondRecipeItem.enabled = false;
            foreach (KeyValuePair<string, string> keyValuePair in constructionRecipe)
            {
                if (!FirestRecipeItem.enabled)
                {
                    FirestRecipeItem.enabled = true;
                    FirestRecipeItem.ShowResource(keyValuePair.Key, keyValuePair.Value);
                }
                else if (!SecondRecipeItem.enabled)
                {
                    SecondRecipeItem.enabled = true;
                    SecondRecipeItem.ShowResource(keyValuePair.Key, keyValuePair.Value);
                }
            }
        }

        #endregion
    }
}
