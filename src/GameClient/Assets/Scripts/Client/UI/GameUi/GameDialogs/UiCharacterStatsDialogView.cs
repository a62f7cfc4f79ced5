/*
 * Dialog holding a grid of stat views and a close button. On initialize it creates the stat view
 * list, lays out the grid and makes the grid visible.
 */
using System.Collections.Generic;
using Controllers.MainManagers;
using Models;
using UI.GameUi.GameWidgets;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameDialogs
{
    public class UiCharacterStatsDialogView : UiBaseDialogView
    {
        public GameObject StatsCategoryButton;
        public UIGrid StatsGridPlacer;
        public GameObject StatItemPrefab;
        public GameObject CloseWindowButton;

        /// <summary>
        /// Created empty in InitStats; UpdateStats walks it and refreshes each view.
        /// </summary>
        private List<UpgradableStatView> _statViews;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            InitStats();

            UIEventListener.Get(CloseWindowButton).onClick += OnCloseClicked;

            // Passing null works because OnStatsClicked ignores its argument and only shows the
            // grid.
            OnStatsClicked(null);
        }

        private void InitStats()
        {
            _statViews = new List<UpgradableStatView>();
            
            // Lays out whatever children the grid currently has.
            StatsGridPlacer.Reposition();
        }
        
        private void UpdateStats()
        {
            foreach (var statView in _statViews)
            {
                statView.UpdateView();
            }
        }

        private void OnStatsClicked(GameObject go)
        {
            StatsGridPlacer.gameObject.SetActive(true);
        }

        private void OnCloseClicked(GameObject go)
        {
            Close();
        }
    }
}
