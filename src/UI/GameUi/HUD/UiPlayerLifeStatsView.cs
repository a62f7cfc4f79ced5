/*
 * Binds four stat views to the player's live stats on initialization: health, hunger, thirst, and
 * energy, which drives the sleep view.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;

namespace Assets.Scripts.UI.GameUi.HUD
{
	public class UiPlayerLifeStatsView : UiBaseWidget
	{
		public UiChangingStatView HealthView;
		public UiChangingStatView HungerView;
		public UiChangingStatView ThirstView;
		public UiChangingStatView SleepView;

		protected override void OnInitialize()
		{
			var player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
			var playerLiveStats = player.PlayerStatsController.LiveStats;
			HealthView.Init(playerLiveStats.Health);
			HungerView.Init(playerLiveStats.Hunger);
			ThirstView.Init(playerLiveStats.Thirst);
			SleepView.Init(playerLiveStats.Energy);
		}
	}
}
