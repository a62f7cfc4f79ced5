/*
 * HUD button bar that routes each action button to the player's input handlers. It also updates
 * the pick-up button's icon for the item in reach and opens the in-game shop. The wiring runs in
 * OnInitialize, so Initialize must supply the GameManager first.
 */
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.UI.HUD
{
    public class UiActionButtonsView : UiBaseWidget
    {
        public GameObject AttackButton;
        public GameObject JumpButton;
        public GameObject SprintButton;
        public ButtonController UseButton;
        public GameObject GetItemFromGroundButton;
        public GameObject MapButton;
        public GameObject ShopButton;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            var player = GameManager.LevelManager.Player;

            // Use and Sprint subscribe to onPress, which reports press and release, so they can
            // act while held. The others use onClick.
            UIEventListener.Get(UseButton.gameObject).onPress += player.UseButtonPressed;
            UIEventListener.Get(AttackButton).onClick += player.AttackButtonClicked;
            UIEventListener.Get(JumpButton).onClick += player.JumpButtonClicked;
            UIEventListener.Get(SprintButton).onPress += player.SprintButtonPressed;
            UIEventListener.Get(GetItemFromGroundButton).onClick += player.GetItemFromGroundButtonClicked;
            UIEventListener.Get(MapButton).onClick += player.MapButtonClicked;
            UIEventListener.Get(ShopButton).onClick += ShopButtonClicked;
        }

        /// <summary>
        /// A null item hides the pick-up button. Otherwise the button takes the item's Icon string
        /// unchanged as its sprite name and is shown.
        /// </summary>
        public void UpdateGetItemButton(Models.Items.ItemBase itemBase)
        {
            if (itemBase == null)
            {
                GetItemFromGroundButton.SetActive(false);
            }
            else
            {
                var buttonController = GetItemFromGroundButton.GetComponent<ButtonController>();
                buttonController.IconSprite.spriteName = itemBase.Icon;
                GetItemFromGroundButton.SetActive(true);
            }
        }

        private void ShopButtonClicked(GameObject go)
        {
 	        // Creates the "IngameShopPanel" reference as a child of the first UI root, then
 	        // initializes its UIView with this widget's GameManager.
 	        var shopPanel = GameResourcesManager.AddChildFromReference(UIRoot.list[0].gameObject, 
                "IngameShopPanel").GetComponent<UIView>();
            shopPanel.Init(GameManager);
        }
    }
}
