/*
 * Shows how far the current fuel item has burned in a startable converter, as a fill bar and a
 * remaining-time label. SetStatusData fetches the status object once. After that, Update reads it
 * every frame, turns the root on while a fuel item is present and turns it off when no fuel item
 * is present.
 */
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.GameUi.HUD;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class ItemConvertFuelStatusWidget : UiBaseWidget
    {
        public UISprite FuelFilledSprite;
        public UILabel FuelProgressTimeInfoLabel;
    
        /// <summary>
        /// Fetched once in SetStatusData; Update never calls GetWorkStatus again.
        /// </summary>
        private ItemProcessStatus _processStatus;

        public void SetStatusData(IStartable startableObject)
        {
            _processStatus = startableObject.GetWorkStatus();
        }

        void Update()
        {
            if (_processStatus != null && _processStatus.ItemFuel != ItemBase.ItemBaseNull)
            {
                // SetActive is called only when the state must change, not every frame.
                if (!IsEnabled())
                {
                    Root.SetActive(true);
                }

                // CurrentFuelBurnTime is the elapsed part; for example, 30 of 120 gives a fill of
                // 0.25, and the label shows the localized form of the remaining 90.
                FuelFilledSprite.fillAmount = _processStatus.CurrentFuelBurnTime / _processStatus.FullFuelBurnTime;
                FuelProgressTimeInfoLabel.text = GameHelper.GetLocalizedTimeSpan(_processStatus.FullFuelBurnTime - _processStatus.CurrentFuelBurnTime);
            }
            else if (IsEnabled())
            {
                Root.SetActive(false);
            }
        }
    }
}
