/*
 * Displays one row per upgradable player stat in a grid, with a close button. Init builds the rows
 * once from the player's stats manager. Each Show refreshes the existing rows before the base
 * class shows the panel, so the rows are reused rather than rebuilt.
 */
using System.Collections.Generic;
using Assets.Scripts.Models.PlayerStats;
using Assets.Scripts.UI.PlayerStats;
using UnityEngine;

namespace Assets.Scripts.UI.Menu
{
    public class UiCharacterStatsPanel : UIView
    {
        public GameObject StatsCategoryButton;
        public UIGrid StatsGridPlacer;
        public GameObject StatItemPrefab;
        public GameObject CloseWindowButton;

        private List<UpgradableStatView> _statViews;

        public override void Init(Controllers.GameManager gameManager)
        {
            base.Init(gameManager);

            UIEventListener.Get(CloseWindowButton).onClick += OnCloseClicked;

            Hideable = true;

            CenterSideSingle = true;
            LeftSideSingle = true;
            RightSideSingle = true;

            // InitStats must run before any Show, because UpdateStats iterates _statViews, which
            // stays null until InitStats assigns it.
            InitStats();

            UIEventListener.Get(StatsCategoryButton).onClick += OnStatsClicked;

            // Called directly with null so the stats grid starts active; the handler ignores its
            // argument.
            OnStatsClicked(null);
        }

        public override bool Show()
        {
            UpdateStats();
            return base.Show();
        }

        private void InitStats()
        {
            _statViews = new List<UpgradableStatView>();

            var playerStats = GameManager.LevelManager.Player.PlayerStatsManager.UpgradableStats;

            foreach (var pairs in playerStats)
            {
                var statGo = Instantiate(StatItemPrefab);
                // Setting transform.parent keeps the world scale, so the local scale is reset to
                // one; Reposition below lays out all items once they are added.
                statGo.transform.parent = StatsGridPlacer.transform;
                statGo.transform.localScale = Vector3.one;

                var statView = statGo.GetComponent<UpgradableStatView>();
                statView.Initialize(pairs.Value);

                _statViews.Add(statView);
            }

            StatsGridPlacer.Reposition();
        }

        private void UpdateStats()
        {
            foreach (var stat in _statViews)
            {
                stat.UpdateView();
            }
        }

        private void OnStatsClicked(GameObject go)
        {
            StatsGridPlacer.gameObject.SetActive(true);
        }

        private void OnCloseClicked(GameObject go)
        {
            Hide();
        }
    }
}
