/*
 * HUD mode buttons. The inventory button toggles the inventory panel, the stats button goes to the
 * player, and the auto-aim button toggles auto-aim and tints itself to show the new mode. The
 * colours are built in OnInitialize.
 */
using System.Collections.Generic;
using Assets.Scripts.Models;
using Assets.Scripts.UI.InventoryControllers;
using UnityEngine;

namespace Assets.Scripts.UI.HUD
{
    public class UiModeButtonsView : UiBaseWidget
    {
        public GameObject InventoryButton;
        public GameObject ShowStatsButton;
        public GameObject AutoAimButton;

        PlayerViewController _player;

        private Color _aimActive;
        private Color _aimInactive;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _player = GameManager.LevelManager.Player;
            UIEventListener.Get(InventoryButton).onClick += InventoryButtonClicked;
            UIEventListener.Get(AutoAimButton).onClick += AutoAimButtonClicked;
            UIEventListener.Get(ShowStatsButton).onClick += _player.StatsPanelButtonClicked;

            // Inactive is light blue and active is red. Both use an alpha of 100/255.
            _aimInactive = new Color(71/255f, 209/255f, 1f, 0.39215686274509804f);
            _aimActive = new Color(1f, 40f/255f, 40f/255f, 0.39215686274509804f);
        }

        public void InventoryButtonClicked(GameObject go)
        {
            // Hiding the inventory also restores the previous HUD mode. Showing it passes
            // "craft_panel" = true and then refreshes its content.
            if (_player.Interface.InventoryPanel.IsShowing)
            {
	            _player.Interface.InventoryPanel.Hide();
                _player.Interface.MainHud.SwitchToPreviousHudMode();
			}
			else
			{
				_player.Interface.InventoryPanel.Show(new Dictionary<string, object> { { "craft_panel", true } });
				_player.Interface.InventoryPanel.Refresh();
			}
        }

        private void AutoAimButtonClicked(GameObject go)
        {
            var value = !_player.AutoAimMode;
            _player.SetAutoAimMode(value);
            // The tint comes from the value just set, not from re-reading the player.
            AutoAimButton.GetComponent<ButtonController>().BackgroundSprite.color = !value ? _aimInactive : _aimActive;
        }
    }
}
