/*
 * Displays the player's current craft as a progress fill, a localized remaining-time label and a
 * skip price, and routes skip and cancel button clicks to the player's craft controller.
 * OnInitialize caches that controller and hooks up the click listeners. The display changes only
 * when something else calls ManualUpdate.
 */
using Controllers.Characters.PlayerControllers;
using Models.StaticData;
using UI.GameUi.GameWidgets;
using UI.GameUi.HUD;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.Craft
{
    public class CraftDescriptionProgressView : UiBaseWidget
    {
        [SerializeField] private ButtonIconLabelController _skipCraftButton;
        [SerializeField] private ButtonIconLabelController _cancelCraftButton;
        public UISprite ProgressSprite;
        public UILabel RemainingTimeLabel;
        private PlayerCraftController _craftController;

        protected override void OnInitialize()
        {
            // ManualUpdate reads this field, so OnInitialize has to run before the first
            // ManualUpdate call.
            _craftController = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.CraftController;
            UIEventListener.Get(_skipCraftButton.gameObject).onClick += OnSkipCraftClicked;
            UIEventListener.Get(_cancelCraftButton.gameObject).onClick += OnCancelCraftClicked;
        }
        public void ManualUpdate()
        {
            // With no current craft, nothing is refreshed, so the widgets keep their last values.
            if (_craftController.CurrentCraft != null)
            {
                ProgressSprite.fillAmount = _craftController.CurrentCraft.GetTotalProgress();
                float remainingTime = _craftController.CurrentCraft.GetRemainingTime();
                RemainingTimeLabel.text = GameHelper.GetLocalizedTimeSpan(remainingTime);
                // A skip price of 5, for example, shows as "x5".
                _skipCraftButton.Label.text = "x" + _craftController.CurrentCraft.GetSkipPrice();
            }
        }

        private void OnSkipCraftClicked(GameObject go)
        {
            // The view changes no state itself; the next ManualUpdate shows the result.
            _craftController.SkipCraft();
        }

        private void OnCancelCraftClicked(GameObject go)
        {
            _craftController.CancelCraft();
        }
    }
}
