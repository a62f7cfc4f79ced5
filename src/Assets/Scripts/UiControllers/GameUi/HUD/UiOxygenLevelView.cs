/*
 * Shows an oxygen bar only while the player's oxygen is below 100. Once Init supplies the player,
 * it polls the stat every frame.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiOxygenLevelView : MonoBehaviour
	{
		public GameObject RootObj;
		public UISprite StateSprite;
		
		private PlayerViewController _playerViewController;
		/// <summary>
		/// Mirrors whether RootObj is active, so SetActive is called only when the state changes.
		/// </summary>
		private bool _enabled;

		public void Init(PlayerViewController playerVC)
		{
			_playerViewController = playerVC;
			_enabled = false;
			RootObj.SetActive(false);
		}
		
		//  Unity Methods  --------------------------------------------
		void Update()
		{
			// Does nothing until Init has supplied a player.
			if (_playerViewController == null)
			{
				return;
			}

			Models.PlayerStats.PlayerStatChanging statModel = _playerViewController.GlobalPlayer.PlayerStatsController.LiveStats.O2Level;
			if (statModel.CurrentValue < 100)
			{
                if (_enabled == false)
				{
					_enabled = true;
					RootObj.SetActive(true);
				}

				// The fill is the ratio of current to maximum; for example, 40 of 100 gives 0.4.
				StateSprite.fillAmount = statModel.CurrentValue/statModel.MaxValue;
			}
			else
			{
				if (_enabled)
				{
					_enabled = false;
					RootObj.SetActive(false);
				}
			}
		}
	}
}
