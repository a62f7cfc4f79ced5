/*
 * Inventory panel laid out alone on the right side instead of centred. It switches the HUD's
 * options button off while shown and back on when hidden.
 */
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.InventoryControllers
{
    public class InventoryBoxPanel : InventoryPanel
    {
        public override void Init(GameManager gameManager)
        {
            base.Init(gameManager);
            CenterSideSingle = false;
            RightSideSingle = true;
        }

        public override bool Show()
        {
            GameManager.Player.MainHud.OptionsButton.SetActive(false);
            base.Show();

            return true;
        }

        public override void Hide()
        {
            GameManager.Player.MainHud.OptionsButton.SetActive(true);
            base.Hide();
        }

    }
}
