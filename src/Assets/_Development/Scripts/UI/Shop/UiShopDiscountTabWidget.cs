/*
 * Shows a shop tab's discount as a "+N%" label, and disables the widget when the discount is not
 * positive.
 */
namespace UI.ShopUi
{
    using UI.GameUi.HUD;
    using UI.UiHelpScripts;
    using UnityEngine;

    public class UiShopDiscountTabWidget : UiBaseWidget
    {
        [SerializeField]
        private UILabel _plusPercentLabel ;

        public void SetDiscountPercent(float percentsAmount)
        {
            if (percentsAmount > 0f)
            {
                // Rounds up to a multiple of 5: for 12, 12 / 5 = 2.4, ceiling gives 3, times 5
                // gives 15.
                float roundedAmount = Mathf.Ceil(percentsAmount / 5f) * 5f;
                _plusPercentLabel.text = "+" + roundedAmount.ToString() + "%";
            }
            else
            {
                Disable(false);
            }
        }
    }
}
