/*
 * Sets up the weapon HUD: on initialization it starts the ammo widget and wires the reload, fire
 * and aim buttons to the player's input binder.
 */
using Assets.Scripts.UI.GameUi.HUD;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.HUD
{
	public class UiWeaponViewHud : UiBaseWidget
	{
		public UiAmmoWidget AmmoWidget;

		[SerializeField]
		private GameObject _reloadButton;

		[SerializeField]
		private GameObject _fireButton;

		[SerializeField]
		public GameObject _aimButton;

		protected override void OnInitialize()
		{
			base.OnInitialize();

			AmmoWidget.Initialize();
			AmmoWidget.Enable();

			UIEventListener.Get(_reloadButton).onClick += GameManager.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder.ReloadButtonClicked;
			// Fire uses onPress rather than onClick, so the binder receives both the press and the
			// release.
			UIEventListener.Get(_fireButton).onPress += GameManager.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder.AttackButtonPressed;
			UIEventListener.Get(_aimButton).onClick += GameManager.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder.AimButtonClicked;
		}
	}
}
