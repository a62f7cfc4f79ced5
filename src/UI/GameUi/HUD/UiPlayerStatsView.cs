/*
 * Parent HUD widget that initializes its life stats, oxygen and level child views, giving the
 * player object to the oxygen view.
 */
using Assets.Scripts.Controllers.Characters.PlayerControllers;

namespace Assets.Scripts.UI.GameUi.HUD
{
	public class UiPlayerStatsView : UiBaseWidget
	{
		public UiPlayerLifeStatsView LifeStatsView;
		public UiOxygenLevelView OxygenLevelView;
		public UiPlayerLevelView PlayerLevelView;

		protected override void OnInitialize()
		{
			var player = GameManager.DataManager.MainGameLogic.LevelManager.Player;
			LifeStatsView.Initialize();
			OxygenLevelView.Init(player);
			PlayerLevelView.Initialize();
		}
	}
}
