/*
 * Drives the single action button of the craft panel. UpdateView picks one of three looks from the
 * player's level, whether the current item is unlocked and the controller's craft settings state,
 * and each Show method records the matching CraftButtonState. A click then acts on that recorded
 * state: it starts a craft, unlocks the item, or does nothing in the error state. Since the state
 * is only set when the view updates, the view has to be refreshed whenever the item, the level or
 * the resources change, or a click acts on an old state.
 */
using Controllers.Characters.PlayerControllers;
using Models.StaticData;
using UI.GameUi.HUD;
using UnityEngine;

namespace UI.GameUi.Craft
{
    public class CraftButtonView : UiBaseWidget
    {
        [SerializeField] private UILabel _buttonLabel;
        [SerializeField] private UISprite _backgroundSprite;
        [SerializeField] private UILabel _lockedLabel;
        [SerializeField] private UILabel _lockedCountLabel;
        [SerializeField] private UISprite _lockedSprite;

        private PlayerCraftController _craftController;
        /// <summary>
        /// Written only by ShowErrorText, ShowUnlockText and ShowCraftText, and read by
        /// OnButtonClicked.
        /// </summary>
        private CraftButtonState _currentState;

        protected override void OnInitialize()
        {
            _craftController = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.CraftController;
            UIEventListener.Get(Root).onClick += OnButtonClicked;
        }

        public void UpdateView()
        {
            int playerLevel = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.PlayerSkillsController.PlayerLevel;

            // The level check comes first, so an item above the player's level shows the level
            // message even if it is already unlocked.
            if (_craftController.GetCurrentCraftableItem().LevelToUnlock <= playerLevel)
            {
                _buttonLabel.enabled = true;
                _lockedLabel.enabled = false;

                if (_craftController.GetCurrentCraftableItem().Unlocked)
                {
                    var craftState = _craftController.GetCraftSettingsState();
                    // NeedWorkbench is tested before NotEnoughResources, so an item that lacks
                    // both shows only the workbench message.
                    if (craftState == CraftSettingsState.NeedWorkbench)
                    {
                        ShowErrorText(Localization.Get("ui-need_workbench_to_craft"));
                    }
                    else if (craftState == CraftSettingsState.NotEnoughResources)
                    {
                        ShowErrorText(Localization.Get("ui-not_enough_resources_to_craft"));
                    }
                    else
                    {
                        ShowCraftText();
                    }
                }
                else
                {
                    ShowUnlockText();
                }
            }
            else
            {
                ShowErrorText(Localization.Get("ui-need_level_to_unlock"));
            }
        }

        private void OnButtonClicked(GameObject go)
        {
            // Clicks do nothing unless the controller is in its CraftSettings state, and the Error
            // state matches neither branch.
            if (_craftController.ControllerState == CraftControllerState.CraftSettings)
            {
                if (_currentState == CraftButtonState.Craft)
                {
                    // The settings state is read again at click time, so no craft starts if the
                    // workbench or the resources changed since the last UpdateView.
                    if (_craftController.GetCraftSettingsState() != CraftSettingsState.Ok)
                    {
                        return;
                    }

                    _craftController.StartNewCraft();
                }
                else if (_currentState == CraftButtonState.Unlock)
                {
                    _craftController.UnlockItem();
                }
            }
        }

        private void ShowErrorText(string text)
        {
            _currentState = CraftButtonState.Error;
            _buttonLabel.enabled = true;
            _lockedLabel.enabled = false;
            _lockedCountLabel.enabled = false;
            _lockedSprite.enabled = false;
            _buttonLabel.color = GameColorSchemesData.GetColor("craft_no_workbench_color");
            _backgroundSprite.color = GameColorSchemesData.GetColor("craft_button_no_workbench");

            // The localized text is used as a format string with LevelToUnlock as {0}: a text of
            // "Need level {0}" with LevelToUnlock 5 gives "Need level 5", and a text with no
            // placeholder comes out unchanged.
            _buttonLabel.text = string.Format(text, _craftController.GetCurrentCraftableItem().LevelToUnlock);
        }

        private void ShowUnlockText()
        {
            _currentState = CraftButtonState.Unlock;
            _buttonLabel.enabled = false;
            _backgroundSprite.color = GameColorSchemesData.GetColor("craft_button_unlock_for_points");
            _lockedLabel.text = Localization.Get("ui-unlock_craft_item_for_points");

            // When unlocking costs skill points, the count label shows the unlock text plus the
            // cost, so a cost of 3 gives "<text> (3)", together with the sprite. With no cost,
            // only the plain locked label is shown.
            if (_craftController.GetCurrentCraftableItem().SkillPointsToUnlock > 0)
            {
                _lockedLabel.enabled = false;
                _lockedCountLabel.enabled = true;
                _lockedSprite.enabled = true;
                _lockedCountLabel.text = string.Format("{0} ({1})", Localization.Get("ui-unlock_craft_item_for_points"),
                    _craftController.GetCurrentCraftableItem().SkillPointsToUnlock);
            }
            else
            {
                _lockedLabel.enabled = true;
                _lockedCountLabel.enabled = false;
                _lockedSprite.enabled = false;
            }
        }

        private void ShowCraftText()
        {
            _currentState = CraftButtonState.Craft;
            _buttonLabel.enabled = true;
            _lockedLabel.enabled = false;
            _lockedCountLabel.enabled = false;
            _lockedSprite.enabled = false;
            _buttonLabel.color = GameColorSchemesData.GetColor("craft_button_label_normal");
            _backgroundSprite.color = GameColorSchemesData.GetColor("craft_button_normal_color");

            _buttonLabel.text = Localization.Get("ui-start_craft");
        }
    }
}
