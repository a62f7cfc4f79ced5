/*
 * Binds each of the four stat views to its live stat from the player's stats controller, once at
 * initialization. The sleep view is driven by the energy stat.
 */
using Controllers.Characters.PlayerControllers;
using Controllers.Map;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiPlayerLifeStatsView : UiBaseWidget
	{
		public UiChangingStatView HealthView;
		public UiChangingStatView HungerView;
		public UiChangingStatView ThirstView;
		public UiChangingStatView SleepView;

		protected override void OnInitialize()
		{
			GlobalPlayerController globalPlayer = GameManager.DataManager.MainGameLogic.GlobalWorldController
				.PlayerController;
			PlayerLiveStatsController statsController = globalPlayer.PlayerStatsController.LiveStats;

			HealthView.Init(statsController.Health);
			HungerView.Init(statsController.Hunger);
			ThirstView.Init(statsController.Thirst);
			SleepView.Init(statsController.Energy);
		}
	}
}
