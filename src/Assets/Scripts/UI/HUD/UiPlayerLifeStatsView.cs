/*
 * Binds the life-stat bars to the player's stats on initialize. Health, Hunger and Thirst go to
 * their views, Energy goes to SleepView, and the oxygen view receives the player. Each view then
 * updates itself.
 */
using Assets.Scripts.Models;
using Assets.Scripts.Models.PlayerStats;
using UnityEngine;

namespace Assets.Scripts.UI.HUD
{
    public class UiPlayerLifeStatsView : UiBaseWidget
    {
        public UiChangingStatView HealthView;
        public UiChangingStatView HungerView;
        public UiChangingStatView ThirstView;
        public UiChangingStatView SleepView;
        public UiOxygenLevelView OxygenLevelView;

        protected override void OnInitialize()
        {
            var player = GameManager.LevelManager.Player;
            HealthView.Init(player.PlayerStatsManager.Health);
            HungerView.Init(player.PlayerStatsManager.Hunger);
            ThirstView.Init(player.PlayerStatsManager.Thirst);
            SleepView.Init(player.PlayerStatsManager.Energy);
            OxygenLevelView.Init(player);
        }
    }
}
