/*
 * Pops up a base building's name, construction progress and up to two required resources, then
 * hides itself about 2 seconds later. Each RefreshBuildingState call fills the view and restarts
 * the 2-second timer, so repeated calls keep it visible. OnUpdate counts the timer down and
 * disables the widget once it runs out. The widget starts disabled.
 */
using Controllers.World.BaseBuildings;
using UI.GameUi.Recipes;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiBaseBuildingStateInfo : UiBaseWidget
    {
        public UILabel BuildingNameLabel;
        public UISprite ConstructionProgressFilledSprite;
        public BaseBuildingRecipeItem FirestRecipeItem;
        public BaseBuildingRecipeItem SecondRecipeItem;
        
        private float _showTime;

        protected override void OnInitialize()
        {
            Disable();
        }

        public void RefreshBuildingState(BaseBuilding building)
        {
            BuildingNameLabel.text = Localization.Get(building.GetBuildingName());
            // Progress is used directly as the sprite fill, so it is expected in the 0–1 range.
            ConstructionProgressFilledSprite.fillAmount = building.GetConstructionProgress();
            ShowRecipes(building);
            _showTime = 2f;
            Enable();
        }

        protected override void OnUpdate(float timeDelta)
        {
            if (_showTime > 0)
            {
                _showTime -= timeDelta;
            }
            else if(Root.activeSelf)
            {
                Disable();
            }
        }

        private void ShowRecipes(BaseBuilding building)
        {
            var resources = building.GetConstructionResourcesState();
            // The components' enabled flags double as "slot taken" markers while the resources are
            // walked below.
            FirestRecipeItem.enabled = false;
            SecondRecipeItem.enabled = false;
            // Resources fill the first slot, then the second, and any beyond two are not shown.
            // With three resources, only the first two appear. With one, the second slot stays
            // disabled.
            foreach (var resourceState in resources)
            {
                if (!FirestRecipeItem.enabled)
                {
                    FirestRecipeItem.enabled = true;
                    FirestRecipeItem.ShowResource(resourceState.Key, resourceState.Value);
                }
                else if(!SecondRecipeItem.enabled)
                {
                    SecondRecipeItem.enabled = true;
                    SecondRecipeItem.ShowResource(resourceState.Key, resourceState.Value);
                }
            }
        }
    }
}
