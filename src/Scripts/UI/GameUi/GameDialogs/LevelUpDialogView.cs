/*
 * Shows the level-up dialog. The new level comes from the "new_level" show parameter, and that
 * level's rewards fill a fixed list of reward widgets, points first and then items, before the
 * grid is laid out.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.GameUi.GameWidgets;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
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
        private List<UiRewardWidget> _rewardItems;
        
        [SerializeField]
        private GameObject _okButton;


        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            if (ShowParams != null)
            {
                // The parameter must hold a boxed int; the cast throws on any other type.
                int newLevel = (int)ShowParams["new_level"];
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
            // Level data is zero-based: reaching level 5 reads entry 4.
            var data = ModelsManager.ModelsData.LevelsData.GetLevelData(level - 1);
            
            int ind = 0;

            //Points
            _rewardItems[ind].gameObject.SetActive(true);
            // Slot 0 always holds the points reward.
            _rewardItems[ind].ShowItem("xp_point_icon", data.PointsReward);
            ind++;

            //Items
            foreach (var item in data.ItemsReward)
            {
                // Items beyond the available widgets are dropped: with 4 widgets, at most 3 items
                // appear after the points.
                if (ind >= _rewardItems.Count)
                {
                    break;
                }
                
                _rewardItems[ind].gameObject.SetActive(true);
                _rewardItems[ind].ShowItem(item.Key.BaseProperties.Icon, item.Value);
                
                ind++;
            }

            // The hint shows whenever the level has any item reward, even if some of those items
            // were dropped.
            _hintLabel.enabled = data.ItemsReward.Count > 0;
            
            _uiGrid.Reposition();
        }

    }
}
