/*
 * Coordinates the item description, the craft settings widget and the progress view of the craft
 * panel according to the panel state. SetViewState stores the state and swaps which of the
 * settings and progress widgets is enabled. ManualUpdate and UpdateView then pass work only to the
 * part that the current state shows. OnInitialize must run first, because it fetches the craft
 * controller and initializes the three child views.
 */
using Controllers.Characters.PlayerControllers;
using UI.GameUi.HUD;

namespace UI.GameUi.Craft
{
    public class CraftDescriptionView : UiBaseWidget
    {
        [UnityEngine.SerializeField] private ItemBaseDescriptionView _itemBaseDescriptionView;
        [UnityEngine.SerializeField] private CraftSettingsWidget _craftSettingsWidget;
        [UnityEngine.SerializeField] private CraftDescriptionProgressView _progressView;

        private PlayerCraftController _craftController;
        private CraftPanelState _viewState;

        protected override void OnInitialize()
        {
            _craftController = GameManager.DataManager.MainGameLogic.GlobalWorldController.PlayerController.CraftController;
            _itemBaseDescriptionView.Initialize();
            _craftSettingsWidget.Initialize();
            _progressView.Initialize();
        }

        public void ManualUpdate()
        {
            // Progress is only advanced while a craft is running; in any other state the call does
            // nothing.
            if (_viewState == CraftPanelState.CraftInProgress)
            {
                _progressView.ManualUpdate();
            }
        }

        public void UpdateView()
        {
            // Description and settings are refreshed only during setup, so updates sent while a
            // craft runs are ignored.
            if (_viewState == CraftPanelState.CraftingSetup)
            {
                _itemBaseDescriptionView.SetItem(_craftController.GetCurrentCraftableItem().Item);
                _craftSettingsWidget.UpdateView();
            }
        }

        public void SetViewState(CraftPanelState viewState)
        {
            _viewState = viewState;
            // Any state other than CraftingSetup and CraftInProgress only records the value and
            // leaves the child widgets as they are.
            if (_viewState == CraftPanelState.CraftingSetup)
            {
                OnCraftSettingsStateEnable();
            }
            else if (_viewState == CraftPanelState.CraftInProgress)
            {
                OnCraftInProgressStateEnable();
            }
        }

        private void OnCraftInProgressStateEnable()
        {
            _progressView.Enable();
            _craftSettingsWidget.Disable(false);
        }

        private void OnCraftSettingsStateEnable()
        {
            _progressView.Disable(false);
            _craftSettingsWidget.Enable();
        }
    }
}
