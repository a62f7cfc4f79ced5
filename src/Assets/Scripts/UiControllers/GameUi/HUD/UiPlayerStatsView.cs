/*
 * Initializes the life stats, oxygen and player level sub-views together when this stats widget
 * initializes. The oxygen view is handed the current scene player, which it needs for polling.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiPlayerStatsView : UiBaseWidget
    {
        public UiPlayerLifeStatsView LifeStatsView;
        public UiOxygenLevelView OxygenLevelView;
        public UiPlayerLevelView PlayerLevelView;

        protected override void OnInitialize()
        {
            PlayerViewController playerViewController = GameManager.DataManager.MainGameLogic.LevelManager.Player;
            
            LifeStatsView.Initialize();
            OxygenLevelView.Init(playerViewController);
            PlayerLevelView.Initialize();
        }
    }
}
