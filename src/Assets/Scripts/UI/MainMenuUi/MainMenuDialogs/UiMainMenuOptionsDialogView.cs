/*
 * Options dialog that loads the current settings preset into toggles and sliders and lets the
 * player change them. On save it writes them back, stores them and applies them to the running
 * level. Moving the graphics preset slider fills the shadows, draw distance and grass sliders with
 * that preset's values. The child widgets must be initialized before InitSettings, because
 * initializing a toggle resets it to off. Back restores the screen view mode handed in by the
 * opener and closes the dialog.
 */
using Assets.Scripts.Models.GameSettings;
using Assets.Scripts.UI.MainMenuUi.MainMenuOthers;
using Assets.Scripts.UI.UiBaseControllers;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenuUi.MainMenuDialogs
{
    public class UiMainMenuOptionsDialogView : UiBaseDialogView {

        [SerializeField]
        public UiMenuButton _saveButton;
        [SerializeField]
        public UiMenuButton _backButton;

        [SerializeField]
        private LanguageSelector _languageSelectorWidget;

        [SerializeField]
        private UiToggleButton _musicToggleButton;

        [SerializeField]
        private UiToggleButton _soundToggleButton;

        [SerializeField]
        private UiToggleButton _vibrateToggleButton;

        [SerializeField]
        private UiMenuSlider _controlSensivity;

        [SerializeField]
        private UiMenuSlider _graphicsSettings;
        [SerializeField]
        private UiMenuSlider _shadowsQuality;
        [SerializeField]
        private UiMenuSlider _drawDistance;
        [SerializeField]
        private UiMenuSlider _grassAmount;

        /// <summary>
        /// Holds the screen view mode to restore on Back; an empty string means none was passed.
        /// </summary>
        private string _sceenViewMode = string.Empty;

        /// <summary>
        /// The last preset seen on the preset slider, used to tell a real preset change from a
        /// repeated value.
        /// </summary>
        private GraphicsPresets _currentGraphicsPresets;

        protected override void OnInitialize() {
            if (ShowParams != null && ShowParams.ContainsKey("screen_view_mode")) {
                _sceenViewMode = ShowParams["screen_view_mode"] as string;
            }

            UIEventListener.Get(_saveButton.gameObject).onClick += SaveButtonClicked;
            UIEventListener.Get(_backButton.gameObject).onClick += BackButtonClicked;

            _languageSelectorWidget.Initialize();

            _musicToggleButton.Initialize();
            _soundToggleButton.Initialize();
            _vibrateToggleButton.Initialize();

            // MaxLevel 3 with 4 steps snaps the scrollbar to 0, 1/3, 2/3 and 1, which read back as
            // levels 0 to 3.
            _shadowsQuality.MaxLevel = 3;
            _shadowsQuality.ScrollBar.numberOfSteps = 4;
            _shadowsQuality.Title.text = Localization.Get("video_options-shadows");
            _graphicsSettings.Title.text = Localization.Get("video_options-graphics_settings");
            _graphicsSettings.MaxLevel = 3;
            _graphicsSettings.ScrollBar.numberOfSteps = 4;
            // Only the preset slider notifies this dialog; the other sliders are read when saving.
            _graphicsSettings.OnSliderValueChange += OnGraphicsPresetsChanged;
            _drawDistance.Title.text = Localization.Get("video_options-draw_distance");
            _grassAmount.Title.text = Localization.Get("video_options-grass_amount");
            _controlSensivity.Title.text = Localization.Get("control_options-control_sensivity");
 
            InitSettings();
        }

        private void InitSettings() {
            SettingsManager settingsManager = GameManager.DataManager.ResourcesManager.SettingsManager;
            // The preset is stored before the slider is moved. The change callback then sees no
            // change and keeps the saved shadows, distance and grass values rather than the preset
            // defaults.
            _currentGraphicsPresets = settingsManager.CurrentPreset.GraphicsSettings.PresetType;
            _graphicsSettings.CurrentValue = (int) _currentGraphicsPresets;
            _shadowsQuality.CurrentValue = settingsManager.CurrentPreset.GraphicsSettings.ShadowsQuality;
            _drawDistance.ScrollBar.value = settingsManager.CurrentPreset.GraphicsSettings.DrawDistance;
            _grassAmount.ScrollBar.value = settingsManager.CurrentPreset.GraphicsSettings.GrassAmount;
            // Stored sensitivity is divided by 4 for the scrollbar, e.g. 2 becomes 0.5;
            // WriteSettings multiplies by 4 to reverse it.
            _controlSensivity.ScrollBar.value = settingsManager.CurrentPreset.ControlSensivity/4f;

            // Toggles show "on" for enabled, so each stored mute or disable flag is inverted here
            // and again in WriteSettings.
            _musicToggleButton.SetCurrentState(!settingsManager.CurrentPreset.MuteMusic);
            _soundToggleButton.SetCurrentState(!settingsManager.CurrentPreset.MuteSounds);
            _vibrateToggleButton.SetCurrentState(!settingsManager.CurrentPreset.DisableVibrate);
        }

        private void WriteSettings() {
            SettingsManager settingsManager = GameManager.DataManager.ResourcesManager.SettingsManager;
            settingsManager.CurrentPreset.ControlSensivity = _controlSensivity.ScrollBar.value*4f;
            _currentGraphicsPresets = (GraphicsPresets)_graphicsSettings.CurrentValue;
            settingsManager.CurrentPreset.GraphicsSettings.SetPreset(_currentGraphicsPresets);
            // These follow SetPreset, so the stored values are the slider values even if SetPreset
            // sets the same fields.
            settingsManager.CurrentPreset.GraphicsSettings.ShadowsQuality = _shadowsQuality.CurrentValue;
            settingsManager.CurrentPreset.GraphicsSettings.DrawDistance = _drawDistance.ScrollBar.value;
            settingsManager.CurrentPreset.GraphicsSettings.GrassAmount = _grassAmount.ScrollBar.value;

            settingsManager.CurrentPreset.MuteMusic = !_musicToggleButton.GetState();
            settingsManager.CurrentPreset.MuteSounds = !_soundToggleButton.GetState();
            settingsManager.CurrentPreset.DisableVibrate = !_vibrateToggleButton.GetState();
            settingsManager.SaveSettings();
            GameManager.DataManager.ResourcesManager.SettingsManager.ApplySettingsInGameLevel();
        }

        private void SaveButtonClicked(GameObject go) {
            WriteSettings();
            // The "options saved" line is logged only when the level manager has a player.
            if (GameManager.DataManager.MainGameLogic.LevelManager.Player != null) {
                GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.ShowLogText(Localization.Get("ui-optins_saved"));
            }
        }

        private void BackButtonClicked(GameObject go) {
            // When the dialog is opened from the main menu this is "ShowMainMenuButtons", which
            // brings the hidden menu buttons back.
            if (_sceenViewMode != string.Empty) {
                GameManager.DisplayManager.SetScreenViewMode(_sceenViewMode);
            }
            Close();
        }

        private void OnGraphicsPresetsChanged(float value) {
            GraphicsPresets graphicsPresets = (GraphicsPresets)_graphicsSettings.CurrentValue;
            // Acts only when the slider lands on a different preset. Setting the three sliders
            // fires their own callbacks but not this one.
            if (_currentGraphicsPresets != graphicsPresets) {
                _currentGraphicsPresets = graphicsPresets;
                _shadowsQuality.CurrentValue = GetShadowsQuality(graphicsPresets);
                // With a MaxLevel of 100, Medium's 50 and 25 put these sliders at scroll values
                // 0.5 and 0.25.
                _drawDistance.CurrentValue = GetDrawDistance(graphicsPresets);
                _grassAmount.CurrentValue = GetGrassAmount(graphicsPresets);
            }
        }

        /// <summary>
        /// Maps each preset to a shadow level from 0 to 3 on the 4-step shadows slider; any other
        /// value falls back to 0.
        /// </summary>
        private int GetShadowsQuality(GraphicsPresets graphicsPresets) {
            if (graphicsPresets == GraphicsPresets.Low) {
                return 0;
            }
            if (graphicsPresets == GraphicsPresets.Medium) {
                return 1;
            }
            if (graphicsPresets == GraphicsPresets.High) {
                return 2;
            }
            if (graphicsPresets == GraphicsPresets.Ultra) {
                return 3;
            }
            return 0;
        }

        /// <summary>
        /// Gives the draw distance per preset, out of the slider's MaxLevel: High and Ultra both
        /// give 100, and unknown presets give 0.
        /// </summary>
        private int GetDrawDistance(GraphicsPresets graphicsPresets) {
            if (graphicsPresets == GraphicsPresets.Low) {
                return 0;
            }
            if (graphicsPresets == GraphicsPresets.Medium) {
                return 50;
            }
            if (graphicsPresets == GraphicsPresets.High) {
                return 100;
            }
            if (graphicsPresets == GraphicsPresets.Ultra) {
                return 100;
            }
            return 0;
        }

        /// <summary>
        /// Grass amount doubles from Medium's 25 to High's 50 to Ultra's 100; Low and unknown
        /// presets give 0.
        /// </summary>
        private int GetGrassAmount(GraphicsPresets graphicsPresets) {
            if (graphicsPresets == GraphicsPresets.Low) {
                return 0;
            }
            if (graphicsPresets == GraphicsPresets.Medium) {
                return 25;
            }
            if (graphicsPresets == GraphicsPresets.High) {
                return 50;
            }
            if (graphicsPresets == GraphicsPresets.Ultra) {
                return 100;
            }
            return 0;
        }
    }
}
