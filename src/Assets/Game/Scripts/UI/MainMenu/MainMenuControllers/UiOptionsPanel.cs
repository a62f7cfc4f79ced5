/*
 * Builds the options screen from three tabbed grids of sliders and moves values between those
 * sliders and the settings manager's current preset. Init wires the tab, save and back buttons,
 * spawns one slider per setting, shows the video tab and then calls InitSettings. InitSettings
 * must run after the sliders exist, because it fills them from the preset and applies the stored
 * quality level. Volume sliders take effect at once through the sound manager. Every other slider
 * reaches the preset, and QualitySettings or the terrain, only when Save runs WriteSettings, which
 * ends with SendSettings.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.MainMenuControllers
{
    public class UiOptionsPanel : UiMenuPanel
    {
        public UiMenuButton VideoCatButton;
        public UiMenuButton AudioCatButton;
        public UiMenuButton ControlsCatButton;
        
        public UIGrid VideoOptGrid;
        public UIGrid AudioOptGrid;
        public UIGrid ControlOptGrid;

        public UiMenuButton SaveButton;
        public UiMenuButton BackButton;

        /// <summary>
        /// Sliders are created in Init; InitSettings and WriteSettings read and write their
        /// ScrollBar values, which run from 0 to 1.
        /// </summary>
        private UiMenuSlider _videoQuality;
        private UiMenuSlider _drawDistance;
        private UiMenuSlider _grassAmount;
        private UiMenuSlider _waterQuality;
        private UiMenuSlider _sunShafts;

        private UiMenuSlider _musicVolume;
        private UiMenuSlider _soundVolume;
        private UiMenuSlider _controlSensivity;

        /// <summary>
        /// Cached setting values: the int fields hold discrete levels and the float fields hold the
        /// preset values loaded by InitSettings.
        /// </summary>
        private int _videoQualityValue;
        private int _waterQualityValue;
        private int _sunShaftsValue;
        private float _drawDistanceValue;
        private float _grassAmountValue;
        private float _musicVolumeValue;
        private float _soundVolumeValue;
        private float _controlSensivityValue;
        

        public override void Init(Dictionary<string, object> param = null)
        {
            base.Init(param);
            UIEventListener.Get(VideoCatButton.gameObject).onClick = VideoCatButtonClicked;
            UIEventListener.Get(AudioCatButton.gameObject).onClick = AudioCatButtonClicked;
            UIEventListener.Get(ControlsCatButton.gameObject).onClick = ControlsCatButtonClicked;
            UIEventListener.Get(SaveButton.gameObject).onClick = SaveButtonClicked;
            UIEventListener.Get(BackButton.gameObject).onClick = BackButtonClicked;

            _videoQuality = VideoOptGrid.gameObject.AddChildFromReference("SettingsScrollBar").GetComponent<UiMenuSlider>();
            // The slider covers quality levels 0 to names.Length - 2 in names.Length - 1 steps;
            // with six named levels that gives five stops (0, 0.25, 0.5, 0.75 and 1), mapping to
            // levels 0 through 4.
            _videoQuality.MaxLevel = QualitySettings.names.Length - 2;
            _videoQuality.ScrollBar.numberOfSteps = QualitySettings.names.Length - 1;
            _videoQuality.Title.text = Localization.Get("video_options-quality");
            _videoQuality.LeftButtonTitle.text = Localization.Get("ui-low_fast");
            _videoQuality.RightButtonTitle.text = Localization.Get("ui-high_slow");

            _waterQuality = VideoOptGrid.gameObject.AddChildFromReference("SettingsScrollBar").GetComponent<UiMenuSlider>();
            // Two steps make this a two-state choice: the scroll value is 0 or 1 and is cast
            // straight to the stored int.
            _waterQuality.MaxLevel = 1;
            _waterQuality.ScrollBar.numberOfSteps = 2;
            _waterQuality.Title.text = Localization.Get("video_options-water_quality");
            _waterQuality.LeftButtonTitle.text = Localization.Get("ui-low_fast");
            _waterQuality.RightButtonTitle.text = Localization.Get("ui-high_slow");

            _sunShafts = VideoOptGrid.gameObject.AddChildFromReference("SettingsScrollBar").GetComponent<UiMenuSlider>();
            _sunShafts.MaxLevel = 1;
            _sunShafts.ScrollBar.numberOfSteps = 2;
            _sunShafts.Title.text = Localization.Get("video_options-sun_shafts");
            _sunShafts.LeftButtonTitle.text = Localization.Get("ui-off");
            _sunShafts.RightButtonTitle.text = Localization.Get("ui-on");

            // Draw distance and grass get no step count here, so their raw scroll values are
            // stored in the preset unchanged.
            _drawDistance = VideoOptGrid.gameObject.AddChildFromReference("SettingsScrollBar").GetComponent<UiMenuSlider>();
            _drawDistance.Title.text = Localization.Get("video_options-draw_distance");
            _drawDistance.LeftButtonTitle.text = Localization.Get("ui-min");
            _drawDistance.RightButtonTitle.text = Localization.Get("ui-max");

            _grassAmount = VideoOptGrid.gameObject.AddChildFromReference("SettingsScrollBar").GetComponent<UiMenuSlider>();
            _grassAmount.Title.text = Localization.Get("video_options-grass_amount");
            _grassAmount.LeftButtonTitle.text = Localization.Get("ui-min");
            _grassAmount.RightButtonTitle.text = Localization.Get("ui-max");

            _musicVolume = AudioOptGrid.gameObject.AddChildFromReference("SettingsScrollBar").GetComponent<UiMenuSlider>();
            _musicVolume.Title.text = Localization.Get("audio_options-music_volume");
            _musicVolume.LeftButtonTitle.text = Localization.Get("ui-min");
            _musicVolume.RightButtonTitle.text = Localization.Get("ui-max");
            
            // Music and sound volume are pushed to the sound manager on every slider change, so
            // they apply before Save and stay applied even if the player leaves with Back.
            _musicVolume.OnSliderValueChange += (musVolume => GameManager.SoundManager.SetCommonMusicVolume(musVolume));

            _soundVolume = AudioOptGrid.gameObject.AddChildFromReference("SettingsScrollBar").GetComponent<UiMenuSlider>();
            _soundVolume.Title.text = Localization.Get("audio_options-sound_volume");
            _soundVolume.LeftButtonTitle.text = Localization.Get("ui-min");
            _soundVolume.RightButtonTitle.text = Localization.Get("ui-max");
            _soundVolume.OnSliderValueChange += (soundVolume => GameManager.SoundManager.SetCommonFxVolume(soundVolume));
            
            _controlSensivity = ControlOptGrid.gameObject.AddChildFromReference("SettingsScrollBar").GetComponent<UiMenuSlider>();
            _controlSensivity.Title.text = Localization.Get("control_options-control_sensivity");
            _controlSensivity.LeftButtonTitle.text = Localization.Get("ui-min");
            _controlSensivity.RightButtonTitle.text = Localization.Get("ui-max");

            // Repositioning lays out the sliders just added. VideoCatButtonClicked ignores its
            // argument, so passing null simply opens the video tab.
            VideoOptGrid.repositionNow = true;
            AudioOptGrid.repositionNow = true;
            ControlOptGrid.repositionNow = true;
            VideoCatButtonClicked(null);
            InitSettings();
        }

        private void InitSettings()
        {
            var settingsManager = GameManager.DataManager.SettingsManager;
            _videoQualityValue = settingsManager.CurrentPreset.GraphicsQuality;
            // The stored level becomes a fraction of the top slider level, e.g. level 3 with six
            // names gives 3 / 4 = 0.75.
            _videoQuality.ScrollBar.value = ((float)_videoQualityValue / (QualitySettings.names.Length - 2));
            
            _waterQualityValue = settingsManager.CurrentPreset.WaterQuality;
            _waterQuality.ScrollBar.value = _waterQualityValue;
            
            _sunShaftsValue = settingsManager.CurrentPreset.SunShafts;
            _sunShafts.ScrollBar.value = _sunShaftsValue;

            _drawDistanceValue = settingsManager.CurrentPreset.DrawDistance;
            _drawDistance.ScrollBar.value = _drawDistanceValue;

            _grassAmountValue = settingsManager.CurrentPreset.GrassAmount;
            _grassAmount.ScrollBar.value = _grassAmountValue;

            _musicVolumeValue = settingsManager.CurrentPreset.MusicVolume;
            _musicVolume.ScrollBar.value = _musicVolumeValue;

            _soundVolumeValue = settingsManager.CurrentPreset.SoundVolume;
            _soundVolume.ScrollBar.value = _soundVolumeValue;

            // The preset keeps sensitivity on a scale four times the slider's, e.g. a stored 2
            // shows as 0.5; WriteSettings multiplies by 4 to store it back.
            _controlSensivityValue = settingsManager.CurrentPreset.ControlSensivity/4f;
            _controlSensivity.ScrollBar.value = _controlSensivityValue/1;
            
            // The level is read back from the slider and truncated to an int before being applied,
            // so the applied level follows whatever value the scroll bar holds after assignment.
            var qualityValue = _videoQuality.ScrollBar.value;
            _videoQualityValue = ((int)(qualityValue * (QualitySettings.names.Length - 2)));
            
            QualitySettings.SetQualityLevel(_videoQualityValue);         
        }

        private void WriteSettings()
        {
            // This is the same fraction-to-level conversion as in InitSettings; the cast
            // truncates, so 0.74 with six names gives 2.96 and applies level 2.
            var videoQualityInPercents = _videoQuality.ScrollBar.value;
            _videoQualityValue = ((int)(videoQualityInPercents*(QualitySettings.names.Length - 2)));
            QualitySettings.SetQualityLevel(_videoQualityValue);

            // Grass density is applied live only when a terrain is active; otherwise it is only
            // stored in the preset.
            if (Terrain.activeTerrain != null){
                //Grass
                Terrain.activeTerrain.detailObjectDensity = _grassAmount.ScrollBar.value;
            }
            _waterQualityValue = ((int) _waterQuality.ScrollBar.value);
            _sunShaftsValue = ((int) _sunShafts.ScrollBar.value);

            var settingsManager = GameManager.DataManager.SettingsManager;
            settingsManager.CurrentPreset.GraphicsQuality = _videoQualityValue;
            settingsManager.CurrentPreset.WaterQuality = _waterQualityValue;
            settingsManager.CurrentPreset.SunShafts = _sunShaftsValue;
            settingsManager.CurrentPreset.DrawDistance = _drawDistance.ScrollBar.value;
            settingsManager.CurrentPreset.GrassAmount = _grassAmount.ScrollBar.value;
            settingsManager.CurrentPreset.MusicVolume = _musicVolume.ScrollBar.value;
            settingsManager.CurrentPreset.SoundVolume = _soundVolume.ScrollBar.value;
            settingsManager.CurrentPreset.ControlSensivity = _controlSensivity.ScrollBar.value*4;

            // SendSettings runs last, after every preset field has been updated from the sliders.
            settingsManager.SendSettings();
        }

        private void VideoCatButtonClicked(GameObject go)
        {
            VideoOptGrid.gameObject.SetActive(true);
            AudioOptGrid.gameObject.SetActive(false);
            ControlOptGrid.gameObject.SetActive(false);
            SelectButton(VideoCatButton);
        }

        private void AudioCatButtonClicked(GameObject go)
        {
            VideoOptGrid.gameObject.SetActive(false);
            AudioOptGrid.gameObject.SetActive(true);
            ControlOptGrid.gameObject.SetActive(false);
            SelectButton(AudioCatButton);
        }

        private void ControlsCatButtonClicked(GameObject go)
        {
            VideoOptGrid.gameObject.SetActive(false);
            AudioOptGrid.gameObject.SetActive(false);
            ControlOptGrid.gameObject.SetActive(true);
            SelectButton(ControlsCatButton);
        }

        private void SaveButtonClicked(GameObject go)
        {
            WriteSettings();
        }

        private void BackButtonClicked(GameObject go)
        {
            // Back leaves without calling WriteSettings, so unsaved slider changes other than
            // volume never reach the preset.
            ShowPanel("MainMenuPanel");
            Hide();
        }

        /// <summary>
        /// Greys all three tab labels and then colours the chosen one green, so exactly one tab
        /// looks selected.
        /// </summary>
        private void SelectButton(UiMenuButton button)
        {
            VideoCatButton.Label.color = Color.grey;
            AudioCatButton.Label.color = Color.grey;
            ControlsCatButton.Label.color = Color.grey;
            button.Label.color = Color.green;
        }
    }
}
