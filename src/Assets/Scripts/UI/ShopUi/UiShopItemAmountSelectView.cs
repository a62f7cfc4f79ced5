/*
 * Lets the player choose a purchase quantity of 1, 5 or 10 for the selected shop item. Each button
 * passes its fixed amount to ShopItemView.SetItemAmount and then highlights itself. Initialization
 * highlights the x1 button.
 */
using Assets.Scripts.Models.StaticData;
using Assets.Scripts.UI.GameUi.GameWidgets;

namespace Assets.Scripts.UI.ShopUi
{
    using Assets.Scripts.UI.GameUi.HUD;
    using Assets.Scripts.UI.UiHelpScripts;
    using UnityEngine;

    public class UiShopItemAmountSelectView : UiBaseWidget
    {
        /// <summary>
        /// Must be assigned in the inspector, because every click handler calls into it.
        /// </summary>
        public UiShopSelectedItemView ShopItemView;
        public ButtonIconLabelController AmountButtonX1;
        public ButtonIconLabelController AmountButtonX5;
        public ButtonIconLabelController AmountButtonX10;

        protected override void OnInitialize()
        {
            UIEventListener.Get(AmountButtonX1.gameObject).onClick += OnX1Clicked;
            UIEventListener.Get(AmountButtonX5.gameObject).onClick += OnX5Clicked;
            UIEventListener.Get(AmountButtonX10.gameObject).onClick += OnX10Clicked;

            SetSelectionAtButton(AmountButtonX1);
        }

        void OnX1Clicked(GameObject go)
        {
            ShopItemView.SetItemAmount(1);
            SetSelectionAtButton(AmountButtonX1);
        }

        void OnX5Clicked(GameObject go)
        {
            ShopItemView.SetItemAmount(5);
            SetSelectionAtButton(AmountButtonX5);
        }

        void OnX10Clicked(GameObject go)
        {
            ShopItemView.SetItemAmount(10);
            SetSelectionAtButton(AmountButtonX10);
        }

        /// <summary>
        /// All three labels are first reset to the not-selected color, and then only the given
        /// button gets the selected color, so exactly one stays highlighted.
        /// </summary>
        void SetSelectionAtButton(ButtonIconLabelController buttonController)
        {
            AmountButtonX1.Label.color = GameColorSchemesData.GetColor("button_not_selected_label_color");
            AmountButtonX5.Label.color = GameColorSchemesData.GetColor("button_not_selected_label_color");
            AmountButtonX10.Label.color = GameColorSchemesData.GetColor("button_not_selected_label_color");

            buttonController.Label.color = GameColorSchemesData.GetColor("button_selected_label_color");
        }
    }
}
