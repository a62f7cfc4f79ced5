/*
 * Construction controls that pass the plus, minus and rotate clicks on to the player's equipment
 * controller. Each handler looks up the player through GameManager when it is clicked, so nothing
 * is cached apart from the button wiring.
 */
using UnityEngine;

namespace Assets.Scripts.UI.HUD
{
    public class UiConstructionButtonsView : UiBaseWidget
    {
        public GameObject MinusButton;
        public GameObject PlusButton;
        public GameObject RotateItemButton;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            UIEventListener.Get(PlusButton).onClick += PlusButtonClicked;
            UIEventListener.Get(MinusButton).onClick += MinusButtonClicked;
            UIEventListener.Get(RotateItemButton).onClick += RotateItemButtonClicked;
        }

        private void PlusButtonClicked(GameObject go)
        {
            GameManager.LevelManager.Player.PlayerEquipmentController.PlusClicked();
        }

        private void MinusButtonClicked(GameObject go)
        {
            GameManager.LevelManager.Player.PlayerEquipmentController.MinusClicked();
        }

        private void RotateItemButtonClicked(GameObject go)
        {
            GameManager.LevelManager.Player.PlayerEquipmentController.RotateClicked();
        }
    }
}
