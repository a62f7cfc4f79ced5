/*
 * Offers two ways out of death: paying to respawn on the spot, or calling the game logic's
 * after-death respawn. A paid respawn restores the previous screen mode, clears the dead flag,
 * raises key stats, unlocks movement and plays the respawn effect before closing.
 */
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using UI.UiBaseControllers;

namespace UI.GameUi.GameDialogs
{
    public class UiDeadView : UiBaseDialogView
    {
	    public UnityEngine.GameObject LoadLastSaveButton;
	    public UnityEngine.GameObject RespawnNowButton;
	    
		protected override void OnInitialize()
        {
	        UIEventListener.Get(LoadLastSaveButton).onClick += OnLoadClicked;
	        UIEventListener.Get(RespawnNowButton).onClick += OnRespawnNowClicked;
        }

		private void OnRespawnNowClicked(UnityEngine.GameObject go)
		{
			PlayerViewController playerGameObject =
				GameManager.DataManager.MainGameLogic.LevelManager.Player;

			// Costs 100 coins; if PayPrice returns false, nothing is restored and the dialog stays
			// open with a message.
			if (GameManager.DataManager.ShopManager.GameMoney.PayPrice(100))
			{
				//Recover stats
				playerGameObject.PlayerUiController.GameScreenView.SetScreenMode(playerGameObject.PlayerUiController
					.GameScreenView.PreviousScreenMode);
				playerGameObject.GlobalPlayer.PlayerStatsController.LiveStats.IsDead = false;
				RecoverStats(playerGameObject);

				playerGameObject.PlayerMovementController.Locked = false;

				playerGameObject.PlayerCameraFxController.ShowRespawnAnimation();

				Close();
			}
			else
			{
				playerGameObject.PlayerUiController.ShowLogText(Localization.Get("ui-not_enough_coins"));
			}
		}


		private void RecoverStats(PlayerViewController player)
		{
			var playerStats = player.GlobalPlayer.PlayerStatsController.LiveStats;
			
			// Health is always passed 50, while the other stats only receive the shortfall up to
			// their floor.
			playerStats.Health.UpdateStat(50);
			
			if (playerStats.Energy.CurrentValue < 10)
			{
				// Energy at 4 passes 10 - 4 = 6; at 10 or more the call is skipped.
				playerStats.Energy.UpdateStat(10 - playerStats.Energy.CurrentValue);
			}
			
			if (playerStats.Hunger.CurrentValue < 50)
			{
				playerStats.Hunger.UpdateStat(50 - playerStats.Hunger.CurrentValue);
			}
			
			if (playerStats.O2Level.CurrentValue < 50)
			{
				playerStats.O2Level.UpdateStat(50 - playerStats.O2Level.CurrentValue);
			}
		}
		
		private void OnLoadClicked(UnityEngine.GameObject go)
		{
			GameManager.DataManager.MainGameLogic.RespawnPlayerAfterDeath();
			Close();
		}
		
		private void CloseWindow(UnityEngine.GameObject go)
		{
			Close();
		}
    }
}
