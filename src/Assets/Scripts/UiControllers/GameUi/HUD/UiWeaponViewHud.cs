/*
 * Sets up the weapon HUD. It initializes and shows the ammo widget and wires the reload, fire and
 * aim buttons to the player's input binder. Reload and aim react to clicks, while fire uses NGUI's
 * press event, which reports both press and release, so holding the button can be tracked.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace UI.GameUi.HUD
{
    public class UiWeaponViewHud : UiBaseWidget
    {
        public UiAmmoWidget AmmoWidget;

        public GameObject AimButton;
        [SerializeField] GameObject _reloadButton;
        [SerializeField] GameObject _fireButton;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            AmmoWidget.Initialize();
            AmmoWidget.Enable();

            UIEventListener.Get(_reloadButton).onClick +=
                GameManager.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder.ReloadButtonClicked;

            UIEventListener.Get(_fireButton).onPress +=
                GameManager.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder.AttackButtonPressed;
            
            UIEventListener.Get(AimButton).onClick += GameManager.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder.AimButtonClicked;
        }
    }
}
