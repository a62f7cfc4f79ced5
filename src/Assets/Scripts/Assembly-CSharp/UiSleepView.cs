/*
 * A sleep dialog that offers save-and-quit and a shop button, and closes itself once the player's
 * energy rises above 5.
 */
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameDialogs
{
	public class UiSleepView : UiBaseDialogView
	{
		public GameObject CloseWindowButton;

		public GameObject SaveAndExitButton;

		public GameObject OpenShopButton;

		protected override void OnInitialize()
		{
			base.OnInitialize();
			UIEventListener.Get(SaveAndExitButton).onClick += SaveAndExitButtonClicked;
			UIEventListener.Get(OpenShopButton).onClick += OpenShopButtonClicked;
		}

		private void SaveAndExitButtonClicked(GameObject go)
		{
			// Saves before quitting so progress is written before the application exits.
			GameManager.DataManager.MainGameLogic.SaveLoadManager.SaveGame();
			Close();
			Application.Quit();
		}

		private void OpenShopButtonClicked(GameObject go)
		{
			GameManager.DisplayManager.ShowPanelView("IngameShopPanel");
		}

		private void Update()
		{
			// Checked every frame; energy of exactly 5 keeps the dialog open.
			if (GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.PlayerStatsController.LiveStats.Energy.CurrentValue > 5f)
			{
				Close();
			}
		}

		private void CloseWindow(GameObject go)
		{
			Close();
		}
	}
}
