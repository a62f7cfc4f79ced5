/*
 * Shows an oxygen gauge only while the player's O2 level is below 100, filling it with the current
 * level as a fraction of the maximum. Init sets the player and hides the gauge. Update does
 * nothing until Init has run. _enabled mirrors the root's active state so that SetActive is called
 * only on transitions.
 */
namespace Assets.Scripts.UI.GameUi.HUD
{
    using Controllers.Characters.PlayerControllers;
    using Models.PlayerStats;
    using UnityEngine;

    public class UiOxygenLevelView : MonoBehaviour
    {
        public GameObject RootObj;
        public UISprite StateSprite;

        private PlayerViewController _playerViewController;
        private bool _enabled;


        public void Init(PlayerViewController playerVC)
        {
            _playerViewController = playerVC;
            _enabled = false;
            RootObj.SetActive(false);
        }

        private void Update()
        {
            if (_playerViewController == null)
            {
                return;
            }

            PlayerStatChanging o2Stat = _playerViewController.PlayerStatsController.LiveStats.O2Level;
            // The threshold is the fixed value 100 rather than MaxValue. For example, a current
            // value of 50 with a maximum of 100 shows the gauge filled to 0.5.
            if (o2Stat.CurrentValue < 100)
            {
                if (!_enabled)
                {
                    _enabled = true;
                    RootObj.SetActive(true);
                }
                StateSprite.fillAmount = o2Stat.CurrentValue / o2Stat.MaxValue;
            }
            else if (_enabled)
            {
                _enabled = false;
                RootObj.SetActive(false);
            }
        }
    }
}
