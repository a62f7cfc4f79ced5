/*
 * Options dialog that loads the current settings preset into toggles and sliders; on Save it
 * writes them back, saves them and applies them to the running level. The music, sound and
 * vibration toggles show the inverse of the stored mute or disable flags. Moving the graphics
 * slider to a different preset overwrites the shadows, draw distance and grass sliders with that
 * preset's values. Back restores the screen view mode passed in ShowParams, if any, and then
 * closes. InitSettings runs last in OnInitialize, after slider ranges and titles are set.
 */
using Models;
using Models.GameSettings;
using UI.MainMenuUi.MainMenuOthers;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.MainMenuUi.MainMenuDialogs
{
	public class UiMainMenuOptionsDialogView : UiBaseDialogView
	{
		[SerializeField] public UiMenuButton _saveButton;
		[SerializeField] public UiMenuButton _backButton;
		[SerializeField] private LanguageSelector _languageSelectorWidget;
		[SerializeField] private UiToggleButton _musicToggleButton;
		[SerializeField] private UiToggleButton _soundToggleButton;
		[SerializeField] private UiToggleButton _vibrateToggleButton;
		[SerializeField] private UiToggleButton _gravityToggleButton;
		[SerializeField] private UiToggleButton _autoAimToggleButton;
		[SerializeField] private UiMenuSlider _controlSensivity;
		[SerializeField] private UiMenuSlider _graphicsSettings;
		[SerializeField] private UiMenuSlider _shadowsQuality;
		[SerializeField] private UiMenuSlider _drawDistance;
		[SerializeField] private UiMenuSlider _grassAmount;

		/// <summary>
		/// An empty value means no mode was passed, so Back leaves the screen view mode unchanged.
		/// </summary>
		private string _sceenViewMode = string.Empty;

		/// <summary>
		/// The last preset applied. OnGraphicsPresetsChanged compares against it, so a slider event
		/// without a preset change leaves the other sliders alone.
		/// </summary>
		private GraphicsPresets _currentGraphicsPresets;

		protected override void OnInitialize()
		{

            if (ShowParams != null && ShowParams.ContainsKey("screen_view_mode"))
            {
				_sceenViewMode = ShowParams["screen_view_mode"] as string;
			}
		 	
			UIEventListener.Get(_saveButton.gameObject).onClick += SaveButtonClicked;
			UIEventListener.Get(_backButton.gameObject).onClick += BackButtonClicked;

			_languageSelectorWidget.Initialize();
			_musicToggleButton.Initialize();
			_soundToggleButton.Initialize();
			_vibrateToggleButton.Initialize();
			_gravityToggleButton.Initialize();
			_autoAimToggleButton.Initialize();

			// Four slider steps for levels 0 through 3, the range GetShadowsQuality returns.
			_shadowsQuality.MaxLevel = 3;
			_shadowsQuality.ScrollBar.numberOfSteps = 4;
			_shadowsQuality.Title.text = Localization.Get("video_options-shadows");
			_graphicsSettings.Title.text = Localization.Get("video_options-graphics_settings");
			_graphicsSettings.MaxLevel = 3;
			// Four steps; CurrentValue is read back as GraphicsPresets.
			_graphicsSettings.ScrollBar.numberOfSteps = 4;
			_graphicsSettings.OnSliderValueChange += OnGraphicsPresetsChanged;
			_drawDistance.Title.text = Localization.Get("video_options-draw_distance");
			_grassAmount.Title.text = Localization.Get("video_options-grass_amount");
			_controlSensivity.Title.text = Localization.Get("control_options-control_sensivity");

			// InitSettings sets _currentGraphicsPresets before the graphics slider value. If that
			// change raises OnGraphicsPresetsChanged, the presets match and the stored shadows,
			// distance and grass values stay as they are.
			InitSettings();
		}

		private void InitSettings()
		{
			var settings = GameManager.DataManager.ResourcesManager.SettingsManager;

			_currentGraphicsPresets = settings.CurrentPreset.GraphicsSettings.PresetType;
			_graphicsSettings.CurrentValue = (int) _currentGraphicsPresets;
			_shadowsQuality.CurrentValue = settings.CurrentPreset.GraphicsSettings.ShadowsQuality;
			_drawDistance.ScrollBar.value = settings.CurrentPreset.GraphicsSettings.DrawDistance;
			_grassAmount.ScrollBar.value = settings.CurrentPreset.GraphicsSettings.GrassAmount;
			// Sensitivity is stored on a 0 to 4 scale and shown on a 0 to 1 scrollbar. For
			// example, a stored 2.0 shows as 0.5, and WriteSettings multiplies by 4 again.
			_controlSensivity.ScrollBar.value = settings.CurrentPreset.ControlSensivity / 4.0f;

			_musicToggleButton.SetCurrentState(!settings.CurrentPreset.MuteMusic, false);
			_soundToggleButton.SetCurrentState(!settings.CurrentPreset.MuteSounds, false);
			_vibrateToggleButton.SetCurrentState(!settings.CurrentPreset.DisableVibrate, false);
			_gravityToggleButton.SetCurrentState(settings.CurrentPreset.UseGroundplacedRigidbody, false);
			_autoAimToggleButton.SetCurrentState(settings.CurrentPreset.AutoAimEnabled, false);
		}

		private void WriteSettings()
		{
			var settings = GameManager.DataManager.ResourcesManager.SettingsManager;

			settings.CurrentPreset.ControlSensivity = _controlSensivity.ScrollBar.value*4.0f;
			// The preset is applied first, so the shadows, distance and grass values written next
			// win over anything SetPreset assigns to the same fields.
			_currentGraphicsPresets = (GraphicsPresets) _graphicsSettings.CurrentValue;
			settings.CurrentPreset.GraphicsSettings.SetPreset(_currentGraphicsPresets);
			settings.CurrentPreset.GraphicsSettings.ShadowsQuality = _shadowsQuality.CurrentValue;
			settings.CurrentPreset.GraphicsSettings.DrawDistance = _drawDistance.ScrollBar.value;
			settings.CurrentPreset.GraphicsSettings.GrassAmount = _grassAmount.ScrollBar.value;

			settings.CurrentPreset.MuteMusic = !_musicToggleButton.GetState();
			settings.CurrentPreset.MuteSounds = !_soundToggleButton.GetState();
			settings.CurrentPreset.DisableVibrate = !_vibrateToggleButton.GetState();
			settings.CurrentPreset.UseGroundplacedRigidbody = _gravityToggleButton.GetState();
			settings.CurrentPreset.AutoAimEnabled = _autoAimToggleButton.GetState();

			settings.SaveSettings();
			// Applies the saved values to the running level after they are persisted.
			GameManager.DataManager.ResourcesManager.SettingsManager.ApplySettingsInGameLevel();
		}

		private void SaveButtonClicked(GameObject go)
		{
			WriteSettings();
			// The confirmation text appears only when a level player exists. When the dialog is
			// opened with no player, saving shows no message.
			if (GameManager.DataManager.MainGameLogic.LevelManager.Player != null)
			{
				GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.ShowLogText(Localization.Get("ui-optins_saved"));
			}
		}

		void BackButtonClicked(GameObject go)
		{
			if (_sceenViewMode != string.Empty)
			{
				GameManager.DisplayManager.SetScreenViewMode(_sceenViewMode);
			}
			Close();
		}

		private void OnGraphicsPresetsChanged(float value)
		{
			var presets = (GraphicsPresets) _graphicsSettings.CurrentValue;
			if (_currentGraphicsPresets != presets)
			{
				_currentGraphicsPresets = presets;
				// For example, switching to Medium sets shadows to 1, draw distance to 50 and
				// grass to 25.
				_shadowsQuality.CurrentValue = GetShadowsQuality(presets);
				_drawDistance.CurrentValue = GetDrawDistance(presets);
				_grassAmount.CurrentValue = GetGrassAmount(presets);
			}
		}

		private int GetShadowsQuality(GraphicsPresets graphicsPresets)
		{
			if (graphicsPresets == GraphicsPresets.Low)
			{
				return 0;
			}
			if (graphicsPresets == GraphicsPresets.Medium)
			{
				return 1;
			}
			if (graphicsPresets == GraphicsPresets.High)
			{
				return 2;
			}
			if (graphicsPresets == GraphicsPresets.Ultra)
			{
				return 3;
			}
			// Any other preset gets 0, the same as Low.
			return 0;
		}

		private int GetDrawDistance(GraphicsPresets graphicsPresets)
		{
			if (graphicsPresets == GraphicsPresets.Low)
			{
				return 0;
			}
			if (graphicsPresets == GraphicsPresets.Medium)
			{
				return 50;
			}
			if (graphicsPresets == GraphicsPresets.High)
			{
				return 100;
			}
			if (graphicsPresets == GraphicsPresets.Ultra)
			{
				// High and Ultra share a draw distance of 100.
				return 100;
			}
			return 0;
		}

		private int GetGrassAmount(GraphicsPresets graphicsPresets)
		{
			if (graphicsPresets == GraphicsPresets.Low)
			{
				return 0;
			}
			if (graphicsPresets == GraphicsPresets.Medium)
			{
				return 25;
			}
			if (graphicsPresets == GraphicsPresets.High)
			{
				return 50;
			}
			if (graphicsPresets == GraphicsPresets.Ultra)
			{
				return 100;
			}
			// Any other preset gets 0, the same as Low.
			return 0;
		}
	}
}
