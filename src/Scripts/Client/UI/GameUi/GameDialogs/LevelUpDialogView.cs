/*
 * Opened with a "new_level" show parameter: it displays the level and fills a grid with reward
 * widgets read from that level's data. The points reward comes first, then one widget for each
 * item reward. The hint label is shown only when there are item rewards, and OK closes the dialog.
 */
using Models.PlayerLevel;
using UI.GameUi.GameWidgets;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameDialogs
{
    public class LevelUpDialogView : UiBaseDialogView
    {
        [SerializeField]
        private UILabel _levelLabel;
        [SerializeField]
        private UILabel _hintLabel;
        [SerializeField]
        private UIGrid _uiGrid;
        [SerializeField]
        private GameObject _okButton;
        
        protected override void OnInitialize()
        {
            base.OnInitialize();

            if (ShowParams != null)
            {
                // Unboxing cast: throws if the key is missing or the value is not a boxed int.
                var newLevel = (int) ShowParams["new_level"];

                _levelLabel.text = newLevel.ToString();
                
                ShowReward(newLevel);
            }

            UIEventListener.Get(_okButton).onClick += OnOkButtonClicked;
        }

        private void OnOkButtonClicked(GameObject go)
        {
            Close();
        }

        private void ShowReward(int level)
        {
            // Level data is zero-based, so reaching level 5 reads entry 4.
            var reward = Controllers.MainManagers.ModelsManager.ModelsData.LevelsData.GetLevelData(level - 1);

            // The points widget is always added first, so it leads the grid.
            var pointsReward = GetRewardWidget();
            
            pointsReward.ShowItem("item_xp_point_icon", reward.PointsReward);

            foreach (var itemReward in reward.ItemsReward)
            {
                var itemPointsReward = GetRewardWidget();
                
                // Each reward's key is an item whose icon is shown next to the count stored in
                // Value.
                itemPointsReward.ShowItem(itemReward.Key.BaseProperties.Icon, itemReward.Value);
            }

            // A level that grants only points hides the hint.
            _hintLabel.enabled = reward.ItemsReward.Count > 0;

            // Lays out the grid once, after every widget has been added.
            _uiGrid.Reposition();
        }

        private UiRewardWidget GetRewardWidget()
        {
            // Instantiates the "RewardItem" reference as a child of the grid, so the grid picks it
            // up on Reposition.
            var itemWidget = Controllers.AssetResourcesManager.AddChildFromReference(_uiGrid.gameObject, "RewardItem");

            return itemWidget.GetComponent<UiRewardWidget>();
        }
    }
}
