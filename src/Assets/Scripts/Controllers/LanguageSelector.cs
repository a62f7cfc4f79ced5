/*
 * Cycles the game language through a fixed list each time this object is clicked. The choice is
 * stored under the PlayerPrefs key "Language", pushed to Localization.language and shown as a flag
 * sprite. Start picks the saved language. On first run it instead derives one from the system
 * language and saves it. OnClick relies on Start having filled the list, the map and the index.
 */
using Assets.Scripts.Models;
using UnityEngine;

public class LanguageSelector : MonoBehaviour 
{
	/// <summary>
	/// Maps each language name to its flag sprite name; every entry of _languageKeyList needs a key
	/// here, or the flag lookup throws.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, string> _langToFlag;

	public UISprite FlagSprite;

	private System.Collections.Generic.List<string> _languageKeyList;

	private string _currentLanguage;

	private int _currentLanguageId;

	void Start () 
	{
		_langToFlag = new System.Collections.Generic.Dictionary<string, string> ();
		_langToFlag ["English"] = "Flag_UsEng";
		_langToFlag ["Russian"] = "Flag_Russia";
		_langToFlag ["Italian"] = "Flag_Italy";
		_langToFlag ["German"] = "Flag_Germany";
		_langToFlag ["French"] = "Flag_France";
		// The order here is the click cycle order, and _currentLanguageId indexes into this list.
		_languageKeyList = new System.Collections.Generic.List<string> { "English", "Russian", "Italian", "German", "French" };

		if(PlayerPrefs.HasKey("Language"))
		{
			_currentLanguage = PlayerPrefs.GetString("Language");
			_currentLanguageId = _languageKeyList.IndexOf(_currentLanguage);
			FlagSprite.spriteName = _langToFlag[_currentLanguage];
		}
		else
		{
            // Only a Russian system language gets Russian on first run; every other system
            // language falls back to English.
            if (Application.systemLanguage == SystemLanguage.Russian)
			{
				_currentLanguage = "Russian";
			}
			else
			{
				_currentLanguage = "English";
			}
			
			_currentLanguageId = _languageKeyList.IndexOf(_currentLanguage);
			PlayerPrefs.SetString("Language", _currentLanguage);
			Localization.language = _currentLanguage;
			FlagSprite.spriteName = _langToFlag[_currentLanguage];
		}
	}

	void OnClick()
	{
		_currentLanguageId ++;
		// Wraps past the last entry: from French at index 4 the id becomes 5, which equals Count
		// 5, so it resets to 0, English.
		if(_currentLanguageId >= _languageKeyList.Count)
		{
			_currentLanguageId = 0;
		}

		_currentLanguage = _languageKeyList[_currentLanguageId];
		PlayerPrefs.SetString("Language", _currentLanguage);
		Localization.language = _currentLanguage;
		FlagSprite.spriteName = _langToFlag[_currentLanguage];
	}

}
