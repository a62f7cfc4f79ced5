/*
 * Player's main HUD. Each frame it shows the player's stats as numbers and fill bars. It forwards
 * button presses to the PlayerViewController or handles them itself, and it owns the craft panel
 * and in-game options view that it creates in Init. Init must run before anything else, since
 * Update, the button handlers and OnDestroy all use the model and views it stores. Plus and minus
 * buttons step the model's construction height, and the C key toggles the craft panel just like
 * its button.
 */
using UnityEngine;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.UI.Craft;
using Assets.Scripts.UI.Menu;

namespace Assets.Scripts.UI.HUD
{
    public class PlayerMainHUD : MonoBehaviour
    {
        // Player stats
        public UiOxygenLevelView OxygenLevelView;
        public UILabel HealthOutput;
        public UILabel HungerOutput;
        public UILabel ThirstOutput;
        public UILabel ComfortOutput;
        public UILabel MoodOutput;
        public UILabel SleepOutput;
        public UILabel InteractionLabel;
        public UISprite HealthStateSprite;
        public UISprite HungerStateSprite;
        public UISprite ThirstStateSprite;
        public UISprite ComfortStateSprite;
        public UISprite MoodStateSprite;
        public UISprite SleepStateSprite;
        public UISprite BloodEffectSprite;

        public InfoLogTextController InfoLog;
        public GameObject InventoryButton;
        public ButtonController UseButton;
        public GameObject AttackButton;
        public GameObject JumpButton;
        public GameObject EquipmentButton;
        public GameObject CraftButton;
        public GameObject SprintButton;
        public GameObject StatsButton;
        public GameObject MinusButton;
        public GameObject PlusButton;
        public GameObject OptionsButton;


        public GameObject OptionsViewPrefab;
        public GameObject OptionsPlacer;

        public GameObject CraftPanelPlacer;

        public GameObject CraftPanelPrefab;
        public CraftPanel CraftPanel { get; set; }

        public CraftController CraftController;
        public UiIngameOptionsView OptionsView { get; set; }

        private Animator _animator;

        private PlayerViewController _model;

        private bool _initialized;

        private bool _isShowing;

        public WorldController WorldController;
        private GameManager _gameManager;

        /// <summary>
        /// The scene must contain a GameObject named WorldController with that component, or
        /// GetComponent is called on null. The craft panel and options view are created and hidden
        /// before _initialized lets Update read the model, and button listeners are attached last.
        /// </summary>
        public void Init(GameManager gameManager, PlayerViewController character)
        {
            _model = character;
            _gameManager = gameManager;
            _animator = GetComponent<Animator>();
            WorldController = GameObject.Find("WorldController").GetComponent<WorldController>();

            InitCraftPanel();

            CraftController.Init(_gameManager);

            // Created through the display manager at OptionsPlacer, initialised and then hidden
            // until the options button toggles it.
            OptionsView = _gameManager.DisplayManager.ShowView(OptionsViewPrefab, OptionsPlacer) as UiIngameOptionsView;
            OptionsView.Init(_gameManager);
            OptionsView.Hide();

            // Only clears the internal showing flag; the HUD object stays active.
            Hide();

            _initialized = true;

            OxygenLevelView.Init(_model);

            // Buttons events
            UIEventListener.Get(InventoryButton).onClick += _model.InventoryButtonClicked;
            UIEventListener.Get(UseButton.gameObject).onPress += _model.UseButtonPressed;
            UIEventListener.Get(AttackButton).onClick += _model.AttackButtonClicked;
            UIEventListener.Get(JumpButton).onClick += _model.JumpButtonClicked;
            UIEventListener.Get(EquipmentButton).onClick += _model.EquipmentButtonClicked;
            UIEventListener.Get(StatsButton).onClick += _model.StatsButtonClicked;
            UIEventListener.Get(SprintButton).onPress += _model.SprintButtonPressed;
            UIEventListener.Get(OptionsButton).onClick += OptionsButtonPressed;
            UIEventListener.Get(CraftButton).onClick += CraftButtonClicked;
            UIEventListener.Get(PlusButton).onClick += PlusButtonClicked;
            UIEventListener.Get(MinusButton).onClick += MinusButtonClicked;
        }

        /// <summary>
        /// CraftPanel.Init is called twice, first with the game manager and then with the player
        /// model, before the panel is hidden.
        /// </summary>
        private void InitCraftPanel()
        {
            CraftPanel = _gameManager.DisplayManager.ShowView(CraftPanelPrefab, CraftPanelPlacer) as CraftPanel;
            CraftPanel.Init(_gameManager);
            
            CraftPanel.Init(_model);
            CraftPanel.Hide();
        }

        /// <summary>
        /// Toggles based on the view's current IsShowing, so each click flips it.
        /// </summary>
        public void OptionsButtonPressed(GameObject go)
        {
            if (OptionsView.IsShowing)
            {
                OptionsView.Hide();
            }
            else
            {
                OptionsView.Show();
            }
        }

        private void CraftButtonClicked(GameObject go)
        {
            if (CraftPanel.IsShowing)
            {
                CraftPanel.Hide();
            }
            else
            {
                CraftPanel.Show();
            }
        }

        /// <summary>
        /// The bound is checked before the 0.2 step is added, so from 0 the first click gives 0.2
        /// and stepping stops once the value is no longer below 1. MinusButtonClicked mirrors this
        /// toward -1.
        /// </summary>
        private void PlusButtonClicked(GameObject go)
        {
            if (_model.ConstructionHeightMod < 1)
            {
                _model.ConstructionHeightMod += 0.2f;
            }
        }

        private void MinusButtonClicked(GameObject go)
        {
            if (_model.ConstructionHeightMod > -1)
            {
                _model.ConstructionHeightMod -= 0.2f;
            }
        }

        /// <summary>
        /// Shows or hides both height buttons together.
        /// </summary>
        public void EnableConstructionHelpButtons(bool enableButtons)
        {
            PlusButton.SetActive(enableButtons);
            MinusButton.SetActive(enableButtons);
        }

        /// <summary>
        /// Show and Hide only change the flag that ToggleView reads.
        /// </summary>
        public void Show()
        {
            _isShowing = true;
        }

        public void Hide()
        {
            _isShowing = false;
        }

        public void ToggleView()
        {
            if (_isShowing)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        /// <summary>
        /// Until Init has run, the model is unset, so nothing is drawn.
        /// </summary>
        private void Update()
        {
            if (!_initialized)
            {
                return;
            }
            // Format "0" shows each stat without decimals.
            HealthOutput.text = _model.Health.ToString("0");
            HungerOutput.text = _model.Hunger.ToString("0");
            ThirstOutput.text = _model.Thirst.ToString("0");
            ComfortOutput.text = _model.Comfort.ToString("0");
            MoodOutput.text = _model.Mood.ToString("0");
            SleepOutput.text = _model.Energy.ToString("0");
            // Each stat is divided by 100 for the sprite fill, so a stat of 100 fills a bar
            // completely and 0 leaves it empty.
            HealthStateSprite.fillAmount = _model.Health / 100;
            HungerStateSprite.fillAmount = _model.Hunger / 100;
            ThirstStateSprite.fillAmount = _model.Thirst / 100;
            ComfortStateSprite.fillAmount = _model.Comfort / 100;
            MoodStateSprite.fillAmount = _model.Mood / 100;
            SleepStateSprite.fillAmount = _model.Energy / 100;

            // Reuses the craft button handler; the null sender is fine because the handler ignores
            // it.
            if (Input.GetKeyDown(KeyCode.C))
            {
                CraftButtonClicked(null);
            }
        }

        /// <summary>
        /// Stops the model's damage effect when the HUD goes away.
        /// </summary>
        void OnDestroy()
        {
            _model.StopDamageEffect();
        }
    }
}
