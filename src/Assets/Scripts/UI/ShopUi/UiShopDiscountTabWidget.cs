/*
 * Shows a discount on a tab label, rounded up to the next multiple of five: 12 gives ceil(2.4) × 5
 * = 15, shown as "+15%". A zero or negative percent calls Disable(false) instead.
 */
namespace Assets.Scripts.UI.ShopUi
{
    using Assets.Scripts.UI.GameUi.HUD;
    using UnityEngine;

    public class UiShopDiscountTabWidget : UiBaseWidget
    {
        [SerializeField] UILabel _plusPercentLabel;

        public void SetDiscountPercent(float percentsAmount)
        {
            if (percentsAmount > 0)
            {
                float slowRate = percentsAmount;
                float showPercent = Mathf.Ceil(slowRate / 5f) * 5f;
                _plusPercentLabel.text = "+" + showPercent + "%";
            }
            else
            {
                Disable(false);
            }
        }
    }
}
