/*
 * Main menu screen. Init, called from Start, finds the GameManager by object name, wires each
 * button to a handler, sets up the language selector and the player id, and opens the daily bonus
 * panel when a bonus is available. Several handlers open another panel or start the game and then
 * destroy this menu through Hide; a new game waits for confirmation first.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.GooglePlayScript;
using Assets.Scripts.Controllers.NetworkSystem;
using Assets.Scripts.Controllers.SocialnSystem;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuControllers
{
    public class UiMainMenuPanel : UiMenuPanel
    {
        public UILabel PlayerIdText;
        public LanguageSelector LanguageWidget;
        public GameObject NewGameButton;
        public GameObject ContinueGameButton;
        public GameObject OptionsButton;
        public GameObject EarnMoneyButton;
        public GameObject AchievementsButton;
        public GameObject RatingsButton;
        public GameObject ExitButton;
        private GameManager _gameManager;

        void Start () {
            Init(null);
        }

        public override void Init(Dictionary<string, object> param = null)
        {
            base.Init(param);
            // The GameManager is found by scene object name rather than taken from param, so the
            // base GameManager field stays unset and the handlers use this private copy.
            _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
            UIEventListener.Get(NewGameButton).onClick = NewGameClicked;
            UIEventListener.Get(ContinueGameButton).onClick = ContinueGameClicked;
            UIEventListener.Get(OptionsButton).onClick = OptionsClicked;
            UIEventListener.Get(EarnMoneyButton).onClick = OnShopClicked;
            UIEventListener.Get(ExitButton).onClick = ExitClicked;
            UIEventListener.Get(AchievementsButton).onClick = AchievementsClicked;
            UIEventListener.Get(RatingsButton).onClick = RatingsClicked;
            LanguageWidget.Initialize(_gameManager);
            PlayerIdText.text = "Player Id: " + _gameManager.NetworkService.User.UserName;
            if (_gameManager.GiveawayManager.DailyBonusAvailable)
            {
                // The bonus panel is added on top, and the menu stays open underneath it.
                var panel = ShowPanel("DailyBonusPanel") as UiDailyBonusPanel;
                //Init daily bonus panel
                panel.Init();
            }
        }

        private void NewGameClicked(GameObject go)
        {
            // Settings are sent before the confirm dialog opens, just as they are before
            // continuing.
            _gameManager.DataManager.SettingsManager.SendSettings();
            var panel = ShowPanel("ConfirmDialogPanel") as UiConfirmDialogPanel;
            panel.Init(new Dictionary<string, object>() { { "text", "ui-confirm_delete_progress" } });
            panel.TitleLabel.text = Localization.Get("ui-warning");
            // StartNewGame runs only if the dialog raises OnConfirm; until then the menu stays
            // open behind the dialog.
            panel.OnConfirm += StartNewGame;
        }

        private void ContinueGameClicked(GameObject go)
        {
            _gameManager.DataManager.SettingsManager.SendSettings();
            ContinueGame();
        }

        private void ContinueGame()
        {
            _gameManager.DataManager.SaveLoadManager.LoadGame();
            Hide();
        }

        private void StartNewGame()
        {
            _gameManager.DataManager.SaveLoadManager.StartIntro();
            Hide();
        }

        private void OptionsClicked(GameObject go)
        {
            var optPanel = ShowPanel("OptionsPanel");
            // The GameManager is passed under the "GameManager" key, which the base
            // UiMenuPanel.Init reads into its protected field.
            optPanel.Init(new Dictionary<string, object>() { { "GameManager", _gameManager } });
            Hide();
        }

        private void OnShopClicked(GameObject go)
        {
            // The shop is added under the first UIRoot directly rather than through ShowPanel, and
            // the menu is not hidden, so the shop opens over it.
            var ingameShopPanel = UIRoot.list[0].gameObject.AddChildFromReference("IngameShopPanel");
            var uiView = ingameShopPanel.GetComponent<UIView>();
            uiView.Init(_gameManager);
        }

        private void ExitClicked(GameObject go)
        {
            Application.Quit();
        }

        private void AchievementsClicked(GameObject go)
        {
            _gameManager.DataManager.SocialManager.AchievementsController.ShowUI();
        }

        private void RatingsClicked(GameObject go)
        {
            _gameManager.DataManager.SocialManager.RatingsController.ShowUI();
        }
    }
}
