/*
 * Builds one scene's description from a JSON object. The constructor sets every property, using
 * defaults for missing fields, then fills a keyed store of optional level contents. MapBounds
 * comes from the top level as a Rect; the ambient sound type (a string) and the other flags
 * (bools) come from a nested LevelContents object. GetNameByType supplies each content's JSON key,
 * and GetLevelContent returns the stored object for callers to cast.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Controllers.GameScenesManagement
{
    public class GameSceneData
    {
        /// <summary>
        /// Values are boxed, so their type depends on the key: Rect for MapBounds, string for
        /// AmbientSoundType and bool for the rest.
        /// </summary>
        private Dictionary<LevelContentType, object> _levelContents = new Dictionary<LevelContentType, object>();

        public GameSceneData(JSONObject data)
        {
            SceneName = MyJsonHelper.GetStringField(data, "SceneName", string.Empty);
            // SceneType uses GameScenesManager's lookup, while the map type below uses the local
            // GetMapTypeByName.
            SceneType = GameScenesManager.GetSceneTypeByName(MyJsonHelper.GetStringField(data, "SceneType", string.Empty));
            SceneMapType = GetMapTypeByName(MyJsonHelper.GetStringField(data, "Type", string.Empty));
            PrefabName = MyJsonHelper.GetStringField(data, "PrefabName", string.Empty);
            if (data.HasField("Position"))
            {
                var position = data["Position"];
                // A missing x or y inside Position falls back to 0.
                PositionOnMap = new Vector2(MyJsonHelper.GetFloatField(position, "x", 0), MyJsonHelper.GetFloatField(position, "y", 0));
            }
            else
            {
                PositionOnMap = Vector2.zero;
            }
            // A water level of 5 is assumed when the field is absent; an explicit value is read
            // with 0 as the fallback.
            if(data.HasField("WaterLevel"))
            {
                WaterLevel = MyJsonHelper.GetFloatField(data, "WaterLevel",0);
            }
            else
            {
                WaterLevel = 5;
            }
            if (data.HasField(GetNameByType(LevelContentType.MapBounds)))
            {
                var mapBounds = data[GetNameByType(LevelContentType.MapBounds)];
                // The four numbers fill Rect's x, y, width and height in that order, each 0 when
                // missing; for example, center_x 10, center_y 20 and width 100 with no height give
                // Rect(10, 20, 100, 0).
                AddLevelContentType(LevelContentType.MapBounds, new Rect(MyJsonHelper.GetFloatField(mapBounds, "center_x", 0), 
                    MyJsonHelper.GetFloatField(mapBounds, "center_y", 0), MyJsonHelper.GetFloatField(mapBounds, "width", 0),
                    MyJsonHelper.GetFloatField(mapBounds, "height", 0)));
            }
            // Only keys present in the JSON are stored, so an absent flag reads back as null from
            // GetLevelContent, not false.
            if (data.HasField("LevelContents"))
            {
                var levelContent = data["LevelContents"];
                GetStringContentType(LevelContentType.AmbientSoundType, levelContent);              
                GetBoolContentType(LevelContentType.SkyboxAndWeather, levelContent);
                GetBoolContentType(LevelContentType.Terrain, levelContent);
                GetBoolContentType(LevelContentType.Constructions, levelContent);
                GetBoolContentType(LevelContentType.GroundPlacedItems, levelContent);
                GetBoolContentType(LevelContentType.Transport, levelContent);
                GetBoolContentType(LevelContentType.PrePlacedBuilding, levelContent);
            }    
        }

        public string SceneName { get; private set; }
        public GameSceneType SceneType { get; private set; }
        public SceneMapType SceneMapType { get; private set; }
        public Vector2 PositionOnMap { get; private set; }

        public string PrefabName { get; private set; }

        public float WaterLevel { get; private set; }

        /// <summary>
        /// Returns null for a type that was never stored; callers cast the result to the type the
        /// store holds for that key.
        /// </summary>
        public object GetLevelContent(LevelContentType levelContentType)
        {
            if (_levelContents.ContainsKey(levelContentType))
            {
                return _levelContents[levelContentType];
            }
            return null;
        }       

        /// <summary>
        /// Assigning by index overwrites an existing entry instead of throwing on a duplicate key.
        /// </summary>
        public void AddLevelContentType(LevelContentType levelContentType, object value)
        {
           _levelContents[levelContentType] = value;
        }

        private void GetBoolContentType(LevelContentType levelContentType, JSONObject data)
        {
            if (data.HasField(GetNameByType(levelContentType)))
            {
                // Stores the node's b field, boxed as object.
                AddLevelContentType(levelContentType, data[GetNameByType(levelContentType)].b);
            }
        }

        private void GetStringContentType(LevelContentType levelContentType, JSONObject data)
        {
            if (data.HasField(GetNameByType(levelContentType)))
            {
                // Works like the bool reader but stores the node's str field, a string.
                AddLevelContentType(levelContentType, data[GetNameByType(levelContentType)].str);
            }
        }

        /// <summary>
        /// An empty or unrecognised name, including the case of a missing Type field, gives Local.
        /// </summary>
        private SceneMapType GetMapTypeByName(string name)
        {
            if (name == "Static")
            {
                return SceneMapType.Static;
            }
            if (name == "Temporary")
            {
                return SceneMapType.Temporary;
            }
            if (name == "Local")
            {
                return SceneMapType.Local;
            }
            return SceneMapType.Local;
        }

        /// <summary>
        /// Reverse of GetNameByType; an unrecognised name gives SkyboxAndWeather.
        /// </summary>
        private LevelContentType GetTypeByName(string name)
        {
            if (name == "SkyboxAndWeather")
            {
                return LevelContentType.SkyboxAndWeather;
            }
            if (name == "Terrain")
            {
                return LevelContentType.Terrain;
            }            
            if (name == "AmbientSoundType")
            {
                return LevelContentType.AmbientSoundType;
            }
            if (name == "GroundPlacedItems")
            {
                return LevelContentType.GroundPlacedItems;
            }
            if (name == "Constructions")
            {
                return LevelContentType.Constructions;
            }
            if (name == "Transport")
            {
                return LevelContentType.Transport;
            }
            if (name == "PrePlacedBuilding")
            {
                return LevelContentType.PrePlacedBuilding;
            }
            if (name == "MapBounds")
            {
                return LevelContentType.MapBounds;
            }
            return LevelContentType.SkyboxAndWeather;
        }

        /// <summary>
        /// These strings are the JSON keys the constructor reads, so changing one changes which
        /// field is loaded; a type without a case gives an empty string.
        /// </summary>
        private string GetNameByType(LevelContentType type)
        {
            if (type == LevelContentType.SkyboxAndWeather)
            {
                return "SkyboxAndWeather";
            }
            if (type == LevelContentType.Terrain)
            {
                return "Terrain";
            }
            if (type == LevelContentType.AmbientSoundType)
            {
                return "AmbientSoundType";
            }
            if (type == LevelContentType.GroundPlacedItems)
            {
                return "GroundPlacedItems";
            }
            if (type == LevelContentType.Constructions)
            {
                return "Constructions";
            }
            if (type == LevelContentType.Transport)
            {
                return "Transport";
            }
            if (type == LevelContentType.PrePlacedBuilding)
            {
                return "PrePlacedBuilding";
            }
            if (type == LevelContentType.MapBounds)
            {
                return "MapBounds";
            }
            return string.Empty;
        }
    }
}
