/*
 * Loads named colour schemes from JSON and serves colours from the active one. Initialize must run
 * before the other calls. The data needs a "default" scheme, which Initialize selects and
 * SetColorScheme falls back to.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.StaticData
{
    public class GameColorScheme
    {
        public string Name;
        public Dictionary<string, Color> SchemeColors;

        public GameColorScheme(string name, JSONObject json)
        {
            Name = name;
            SchemeColors = new Dictionary<string, Color>();

            // Every key in the scheme's JSON object becomes a colour entry, parsed from a hex
            // field.
            foreach (var key in json.keys)
            {
                SchemeColors[key] = MyJsonHelper.GetColorHexField(json, key);
            }
        }
    }
    
    public static class GameColorSchemesData
    {
        private static GameColorScheme _currentScheme;
        private static Dictionary<string, GameColorScheme> _schemes;

        public static void Initialize(JSONObject json)
        {
            var jsonSchemes = MyJsonHelper.ConvertToDictStringObject(json["color_schemes"]);
            _schemes = new Dictionary<string, GameColorScheme>();
            foreach (var scheme in jsonSchemes.Keys)
            {
                _schemes.Add(scheme, new GameColorScheme(scheme, jsonSchemes[scheme]));
            }
            
            SetColorScheme("default");
        }

        public static void SetColorScheme(string key)
        {
            // An unknown key selects "default" instead of failing.
            _currentScheme = !_schemes.ContainsKey(key) ? _schemes["default"] : _schemes[key];
        }

        public static Color GetColor(string key)
        {
            if (_currentScheme.SchemeColors.ContainsKey(key))
            {
                return _currentScheme.SchemeColors[key];
            }
            
            // A missing colour logs an error and returns white, so callers still get a usable
            // colour.
            Debug.LogError(string.Format("Color {0} not find in {1} scheme", key, _currentScheme.Name));
            return Color.white;
        }
    }
}
