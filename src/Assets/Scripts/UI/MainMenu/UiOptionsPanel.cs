/*
 * Main-menu options panel with three category tabs: video, audio and controls. Init builds one
 * slider per setting from a shared prefab into the grid for its tab, then opens the video tab and
 * loads stored values into the sliders. Values are kept in PlayerPrefs, and any missing key is
 * seeded, with the current quality level for video and 1.0 for the other settings. Save writes the
 * slider positions back and applies the quality level. Back opens the main menu panel and hides
 * this one without writing anything.
 */
using UnityEngine;
using Assets.Scripts.UI.MainMenuControllers;
using System.Collections.Generic;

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
    /// Slider instances created at runtime in Init. Their ScrollBar values, each between 0 and 1,
    /// are what WriteSettings reads.
    /// </summary>
    private UiMenuSlider _videoQuality;
    private UiMenuSlider _drawDistance;
    private UiMenuSlider _musicVolume;
    private UiMenuSlider _soundVolume;
    private UiMenuSlider _controlSensivity;

    /// <summary>
    /// Values loaded from PlayerPrefs in InitSettings. Of these, only the quality level is
    /// refreshed by WriteSettings, while the others are written straight from the sliders.
    /// </summary>
    private int _videoQualityValue;
    private float _drawDistanceValue;
    private float _musicVolumeValue;
    private float _soundVolumeValue;
    private float _controlSensivityValue;

	private void Start () 
	{
	    // The panel sets itself up when it starts, so the sliders and stored values are in place
	    // without an outside call.
	    Init();
	}

    public override void Init(Dictionary<string, object> param = null)
    {
        base.Init(param);

        // Plain assignment replaces any earlier handler rather than adding to it, so each button
        // ends up with exactly one click handler.
        UIEventListener.Get(VideoCatButton.gameObject).onClick = VideoCatButtonClicked;
        UIEventListener.Get(AudioCatButton.gameObject).onClick = AudioCatButtonClicked;
        UIEventListener.Get(ControlsCatButton.gameObject).onClick = ControlsCatButtonClicked;

        UIEventListener.Get(SaveButton.gameObject).onClick = SaveButtonClicked;
        UIEventListener.Get(BackButton.gameObject).onClick = BackButtonClicked;

        GameObject scrollBarPrefab = Resources.Load<GameObject>(SettingsScrollBarPrefabPath);
        _videoQuality = NGUITools.AddChild(VideoOptGrid.gameObject, scrollBarPrefab).GetComponent<UiMenuSlider>();
        // Quality levels are counted from zero, so the highest index becomes MaxLevel and the
        // slider label shows the level number itself. The other sliders keep the default of 100.
        _videoQuality.MaxLevel = QualitySettings.names.Length - 1;
        _videoQuality.Title.text = Localization.Get("video_options-quality");
        _videoQuality.LeftButtonTitle.text = Localization.Get("ui-low_fast");
        _videoQuality.RightButtonTitle.text = Localization.Get("ui-high_slow");

        _drawDistance = NGUITools.AddChild(VideoOptGrid.gameObject, scrollBarPrefab).GetComponent<UiMenuSlider>();
        _drawDistance.Title.text = Localization.Get("video_options-draw_distance");
        _drawDistance.LeftButtonTitle.text = Localization.Get("ui-min");
        _drawDistance.RightButtonTitle.text = Localization.Get("ui-max");

        _musicVolume = NGUITools.AddChild(AudioOptGrid.gameObject, scrollBarPrefab).GetComponent<UiMenuSlider>();
        _musicVolume.Title.text = Localization.Get("audio_options-music_volume");
        _musicVolume.LeftButtonTitle.text = Localization.Get("ui-min");
        _musicVolume.RightButtonTitle.text = Localization.Get("ui-max");

        _soundVolume = NGUITools.AddChild(AudioOptGrid.gameObject, scrollBarPrefab).GetComponent<UiMenuSlider>();
        _soundVolume.Title.text = Localization.Get("audio_options-sound_volume");
        _soundVolume.LeftButtonTitle.text = Localization.Get("ui-min");
        _soundVolume.RightButtonTitle.text = Localization.Get("ui-max");

        _controlSensivity = NGUITools.AddChild(ControlOptGrid.gameObject, scrollBarPrefab).GetComponent<UiMenuSlider>();
        _controlSensivity.Title.text = Localization.Get("control_options-control_sensivity");
        _controlSensivity.LeftButtonTitle.text = Localization.Get("ui-min");
        _controlSensivity.RightButtonTitle.text = Localization.Get("ui-max");

        // The children were added this frame, so the grids are flagged to lay them out again.
        VideoOptGrid.repositionNow = true;
        AudioOptGrid.repositionNow = true;
        ControlOptGrid.repositionNow = true;

        // Opens the video tab by default and highlights its button.
        VideoCatButtonClicked(null);

        InitSettings();
    }

    /// <summary>
    /// For each setting, reads the stored value or, when the key is absent, seeds it and stores it,
    /// then moves the slider to match. Every setting except the quality level is stored on the same
    /// 0 to 1 scale as the scroll bar.
    /// </summary>
    private void InitSettings()
    {      
        if (PlayerPrefs.HasKey("VideoQualityLevel"))
        {
            _videoQualityValue = PlayerPrefs.GetInt("VideoQualityLevel");
        }
        else
        {
            _videoQualityValue = QualitySettings.GetQualityLevel();
            PlayerPrefs.SetInt("VideoQualityLevel", _videoQualityValue);
        }
        // Maps the level index onto the bar: with 6 quality names and a stored level 3, the value
        // is 3 / 5 = 0.6.
        _videoQuality.ScrollBar.value = (float)_videoQualityValue / (float) (QualitySettings.names.Length - 1) ;

        if (PlayerPrefs.HasKey("DrawDistance"))
        {
            _drawDistanceValue = PlayerPrefs.GetFloat("DrawDistance");
        }
        else
        {
            // 1.0 is the far right of the bar, so a first run shows these settings at their
            // maximum.
            _drawDistanceValue = 1.0f;
            PlayerPrefs.SetFloat("DrawDistance", _drawDistanceValue);
        }
        _drawDistance.ScrollBar.value = _drawDistanceValue / 1.0f;

        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            _musicVolumeValue = PlayerPrefs.GetFloat("MusicVolume");
        }
        else
        {
            _musicVolumeValue = 1.0f;
            PlayerPrefs.SetFloat("MusicVolume", _musicVolumeValue);
        }
        _musicVolume.ScrollBar.value = _musicVolumeValue / 1.0f;

        if (PlayerPrefs.HasKey("SoundVolume"))
        {
            _soundVolumeValue = PlayerPrefs.GetFloat("SoundVolume");
        }
        else
        {
            _soundVolumeValue = 1.0f;
            PlayerPrefs.SetFloat("SoundVolume", _soundVolumeValue);
        }
        _soundVolume.ScrollBar.value = _soundVolumeValue / 1.0f;

        if (PlayerPrefs.HasKey("ControlSensivity"))
        {
            _controlSensivityValue = PlayerPrefs.GetFloat("ControlSensivity");
        }
        else
        {
            _controlSensivityValue = 1.0f;
            PlayerPrefs.SetFloat("ControlSensivity", _controlSensivityValue);
        }
        _controlSensivity.ScrollBar.value = _controlSensivityValue / 1.0f;
    }

    /// <summary>
    /// Saves every slider to PlayerPrefs. Of all the settings, only video quality also takes effect
    /// here, through QualitySettings.
    /// </summary>
    private void WriteSettings()
    {
        // video settings
        float videoQualityFloat = _videoQuality.ScrollBar.value;
        // Reverses the mapping used in InitSettings and truncates: 0.6 with 6 quality names gives
        // (int)(0.6 * 5) = 3.
        _videoQualityValue = (int)(videoQualityFloat * (QualitySettings.names.Length - 1));
        QualitySettings.SetQualityLevel(_videoQualityValue);
        PlayerPrefs.SetInt("VideoQualityLevel", _videoQualityValue);
        PlayerPrefs.SetFloat("DrawDistance", _drawDistance.ScrollBar.value);

        // audio settings
        PlayerPrefs.SetFloat("MusicVolume", _musicVolume.ScrollBar.value);
        PlayerPrefs.SetFloat("SoundVolume", _soundVolume.ScrollBar.value);

        // control settings
        PlayerPrefs.SetFloat("ControlSensivity", _controlSensivity.ScrollBar.value);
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
        // Positions that were changed but not saved are dropped, because the next Init reloads
        // values from PlayerPrefs.
        ShowPanel(MainMenuPrefabPath);
        Hide();
    }

    /// <summary>
    /// Sets all three category labels to grey, then colours only the chosen one green.
    /// </summary>
    private void SelectButton(UiMenuButton button)
    {
        VideoCatButton.Label.color = Color.grey;
        AudioCatButton.Label.color = Color.grey;
        ControlsCatButton.Label.color = Color.grey;
        button.Label.color = Color.green;
    }
}
