/*
 * Shows the fuel burn progress of a startable object. SetStatusData stores its work status, and
 * every frame the widget shows itself with a fill bar and the remaining time while fuel is
 * present, and hides itself otherwise.
 */
using Models.Interactive;
using Models.Interactive.Interfaces;
using Models.Items;
using UI.GameUi.HUD;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    public class ItemConvertFuelStatusWidget : UiBaseWidget
    {
        public UISprite FuelFilledSprite;
        public UILabel FuelProgressTimeInfoLabel;
        private ItemProcessStatus _processStatus;

        public void SetStatusData(IStartable startableObject)
        {
            _processStatus = startableObject.GetWorkStatus();
        }

        void Update()
        {
            if (_processStatus != null && _processStatus.ItemFuel != ItemBase.ItemBaseNull)
            {
                if (!IsEnabled())
                    Root.SetActive(true);
                // For example, 15 of 60 seconds burnt gives a fill of 0.25 and a label for the
                // remaining 45 seconds.
                FuelFilledSprite.fillAmount = _processStatus.CurrentFuelBurnTime / _processStatus.FullFuelBurnTime;
                FuelProgressTimeInfoLabel.text = GameHelper.GetLocalizedTimeSpan(_processStatus.FullFuelBurnTime - _processStatus.CurrentFuelBurnTime);
            }
            else
            {
                if (IsEnabled())
                    Root.SetActive(false);
            }
        }
    }
}
