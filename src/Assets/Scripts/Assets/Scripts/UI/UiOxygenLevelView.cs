/*
 * Oxygen readout that stays hidden while the player's O2Level is 100 or more. Once the level drops
 * below 100, it appears with an "N / 100" label and a fill bar. The _enabled flag mirrors
 * RootObj's state, so SetActive is called only when visibility changes.
 */
using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.UI.HUD
{
    public class UiOxygenLevelView: MonoBehaviour
    {
        public GameObject RootObj;
        public UILabel O2LevelLabel;
        public UISprite StateSprite;
	    PlayerViewController _playerViewController;
        private bool _enabled;

        public void Init(PlayerViewController playerVC)
        {
            _playerViewController = playerVC;
            _enabled = false;
            RootObj.SetActive(false);
        }

        /// <summary>
        /// Nothing happens until Init supplies the player view controller. For example, an O2Level
        /// of 42 gives the label "42 / 100".
        /// </summary>
        private void Update()
        {
            if (_playerViewController == null)
            {
                return;
            }
            if (_playerViewController.O2Level < 100)
            {
                if (!_enabled)
                {
                    _enabled = true;
                    RootObj.SetActive(true);
                }
                O2LevelLabel.text = _playerViewController.O2Level.ToString("0") + " / 100";
                StateSprite.fillAmount = _playerViewController.O2Level/100;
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
