/*
 * Opens a character stats dialog: initialization creates the stat view list, lays out the stats
 * grid, hooks the close button and makes the grid visible.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.UI.GameUi.GameWidgets;
using Assets.Scripts.UI.UiBaseControllers;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameDialogs
{
    public class UiCharacterStatsDialogView : UiBaseDialogView
    {
        public GameObject StatsCategoryButton;

        public UIGrid StatsGridPlacer;

        public GameObject StatItemPrefab;

        public GameObject CloseWindowButton;
        
        /// <summary>
        /// Starts empty in InitStats; UpdateStats refreshes whatever views it holds.
        /// </summary>
        private List<UpgradableStatView> _statViews;

        protected override void OnInitialize()
        {
            InitStats();
            UIEventListener.Get(CloseWindowButton).onClick += OnCloseClicked;

            // Called with null because no button triggered it; the handler does not read its
            // argument.
            OnStatsClicked(null);
        }
        
        private void InitStats()
        {
            _statViews = new List<UpgradableStatView>();

            StatsGridPlacer.Reposition();
        }
        

        private void UpdateStats()
        {
            foreach (var view in _statViews)
            {
                view.UpdateView();
            }
        }
        
        private void OnStatsClicked(GameObject go)
        {
            // Only activates the grid; nothing in this dialog hides it again.
            StatsGridPlacer.gameObject.SetActive(true);
        }
        
        private void OnCloseClicked(GameObject go)
        {
            Close();
        }
    }
}
