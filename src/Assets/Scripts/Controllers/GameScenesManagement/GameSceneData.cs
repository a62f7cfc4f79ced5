/*
 * Builds a read-only description of one game scene from a JSON object: names, scene and map type,
 * map position, water level, arrival point after travel, respawn point, travel costs and a set of
 * optional level contents. Optional fields get defaults. Level contents live in a dictionary keyed
 * by LevelContentType, whose values are a bool, string or Rect depending on the key. GetNameByType
 * supplies each content type's JSON key, used both under "LevelContents" and for the top-level
 * "MapBounds" object.
 */
using Tools.WorkWithFiles;
using UnityEngine;
using System.Collections.Generic;

namespace Controllers.GameScenesManagement
{
    public class GameSceneData
    {
        /// <summary>
        /// Values by key: string for AmbientSoundType, Rect for MapBounds, bool for the other
        /// flags; a key is missing when the JSON did not contain it.
        /// </summary>
        private Dictionary<LevelContentType, object> _levelContents = new Dictionary<LevelContentType, object>();

        public GameSceneData(JSONObject data)
        {
            LocalizedName = MyJsonHelper.GetStringField(data, "localized_name");
            SceneName = MyJsonHelper.GetStringField(data, "SceneName");
            // Unknown "Type" strings fall back to Local in GetMapTypeByName.
            SceneType = GameScenesManager.GetSceneTypeByName(MyJsonHelper.GetStringField(data, "SceneType"));
            SceneMapType = GetMapTypeByName(MyJsonHelper.GetStringField(data, "Type"));
            PrefabName = MyJsonHelper.GetStringField(data, "PrefabName");
            if(data.HasField("Position"))
            {
                JSONObject pos = data["Position"];
                PositionOnMap = new Vector2(MyJsonHelper.GetFloatField(pos, "x"), MyJsonHelper.GetFloatField(pos, "y"));
            }
            else
            {
                // Without "Position", the map position is (0,0).
                PositionOnMap = new Vector2();
            }

            if (data.HasField("WaterLevel"))
            {
                WaterLevel = MyJsonHelper.GetFloatField(data, "WaterLevel");
            }
            else
            {
                // Default water level when the JSON gives none.
                WaterLevel = 5;
            }


            // Without "AfterTravelPoint", both after-travel vectors stay at zero.
            if(data.HasField("AfterTravelPoint"))
            {
                JSONObject afterPos = data["AfterTravelPoint"];
                AfterTravelPositoin = MyJsonHelper.GetVector3Field(afterPos, "position");
                // Only the yaw is read; x and z rotation are always 0.
                AfterTravelRotation = new Vector3(0,MyJsonHelper.GetFloatField(afterPos, "rotation_y"),0);
            }
            RespawnPosition = MyJsonHelper.GetVector3Field(data, "RespawnPosition");
            if(data.HasField("TravelCost"))
            {
                // Left null when "TravelCost" is absent; GetTravelCostFormPlace handles that case.
                TravelCost = MyJsonHelper.GetDictStringInt(data, "TravelCost");
            }

            if(data.HasField(GetNameByType(LevelContentType.MapBounds)))
            {
                JSONObject mapBoundsJson = data[GetNameByType(LevelContentType.MapBounds)];
                // Rect(x, y, width, height) receives center_x and center_y as its x and y, so the
                // stored Rect's position holds those centre values.
                AddLevelContentType(LevelContentType.MapBounds, new Rect(MyJsonHelper.GetFloatField(mapBoundsJson, "center_x")
                    , MyJsonHelper.GetFloatField(mapBoundsJson, "center_y"), MyJsonHelper.GetFloatField(mapBoundsJson, "width"), MyJsonHelper.GetFloatField(mapBoundsJson, "height")));
            }


            if(data.HasField("LevelContents"))
            {
                JSONObject levelContents = data["LevelContents"];
                // Each helper adds an entry only when its key exists inside "LevelContents";
                // Transport is read from the key "Vehicle".
                GetStringContentType(LevelContentType.AmbientSoundType, levelContents);
                GetBoolContentType(LevelContentType.SkyboxAndWeather, levelContents);
                GetBoolContentType(LevelContentType.Terrain, levelContents);
                GetBoolContentType(LevelContentType.Constructions, levelContents);
                GetBoolContentType(LevelContentType.GroundPlacedItems, levelContents);
                GetBoolContentType(LevelContentType.Transport, levelContents);
                GetBoolContentType(LevelContentType.PrePlacedBuilding, levelContents);
                GetBoolContentType(LevelContentType.Enviroment, levelContents);
            }
        }

        public string SceneName { get; private set; }
        public string LocalizedName { get; private set; }
        public GameSceneType SceneType { get; private set; }
        public SceneMapType SceneMapType { get; private set; }
        public Vector2 PositionOnMap { get; private set; }
        public string PrefabName { get; private set; }

        public float WaterLevel { get; private set; }

        public Vector3 AfterTravelPositoin { get; private set; }
        public Vector3 AfterTravelRotation { get; private set; }
        public Vector3 RespawnPosition { get; private set; }

        public Dictionary<string, int> TravelCost { get; private set; }
        /// <summary>
        /// Returns the cost for placeName, or 10 when there is no table, the name is null, or the
        /// name is not listed.
        /// </summary>
        public int GetTravelCostFormPlace(string placeName)
        {
            if(TravelCost != null && placeName != null && TravelCost.ContainsKey(placeName))
            {
                return TravelCost[placeName];
            }
            else
            {
                return 10;
            }
        }

        /// <summary>
        /// Returns null when the content was never added; callers must cast to the type stored for
        /// that key.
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
        /// Overwrites any existing value for the same type.
        /// </summary>
        public void AddLevelContentType(LevelContentType levelContentType, object value)
        {
            _levelContents[levelContentType] = value;
        }

        private void GetBoolContentType(LevelContentType levelContentType, JSONObject data)
        {
            if(data.HasField(GetNameByType(levelContentType)))
            {
                // Stores the JSON node's boolean value; the string variant below stores its string
                // value instead.
                AddLevelContentType(levelContentType, data[GetNameByType(levelContentType)].b);
            }
        }

        private void GetStringContentType(LevelContentType levelContentType, JSONObject data)
        {
            if (data.HasField(GetNameByType(levelContentType)))
            {
                AddLevelContentType(levelContentType, data[GetNameByType(levelContentType)].str);
            }
        }

        /// <summary>
        /// Any value other than "Static" or "Temporary", including null, yields Local.
        /// </summary>
        private SceneMapType GetMapTypeByName(string name)
        {
            if (name == "Static")
            {
                return SceneMapType.Static;
            }
            else if (name == "Temporary")
            {
                return SceneMapType.Temporary;
            }
            else if (name == "Local")
            {
                return SceneMapType.Local;
            }
            return SceneMapType.Local;
        }

        /// <summary>
        /// Inverse of GetNameByType, with "Vehicle" mapping to Transport; unknown names give the
        /// enum's default value.
        /// </summary>
        private LevelContentType GetTypeByName(string name)
        {
            if (name == "SkyboxAndWeather")
            {
                return LevelContentType.SkyboxAndWeather;
            }
            else if (name == "Terrain")
            {
                return LevelContentType.Terrain;
            }
            else if (name == "AmbientSoundType")
            {
                return LevelContentType.AmbientSoundType;
            }
            else if (name == "GroundPlacedItems")
            {
                return LevelContentType.GroundPlacedItems;
            }
            else if (name == "Constructions")
            {
                return LevelContentType.Constructions;
            }
            else if (name == "Vehicle")
            {
                return LevelContentType.Transport;
            }
            else if (name == "PrePlacedBuilding")
            {
                return LevelContentType.PrePlacedBuilding;
            }
            else if (name == "MapBounds")
            {
                return LevelContentType.MapBounds;
            }
            else if (name == "Enviroment")
            {
                return LevelContentType.Enviroment;
            }
            else
            {
                return default(LevelContentType);
            }
        }

        /// <summary>
        /// Gives the JSON key for a content type; Transport uses "Vehicle", and types not listed
        /// give string.Empty.
        /// </summary>
        private string GetNameByType(LevelContentType type)
        {
            if (type == LevelContentType.SkyboxAndWeather)
            {
                return "SkyboxAndWeather";
            }
            else if (type == LevelContentType.Terrain)
            {
                return "Terrain";
            }
            else if (type == LevelContentType.AmbientSoundType)
            {
                return "AmbientSoundType";
            }
            else if (type == LevelContentType.GroundPlacedItems)
            {
                return "GroundPlacedItems";
            }
            else if (type == LevelContentType.Constructions)
            {
                return "Constructions";
            }
            else if (type == LevelContentType.Transport)
            {
                return "Vehicle";
            }
            else if (type == LevelContentType.PrePlacedBuilding)
            {
                return "PrePlacedBuilding";
            }
            else if (type == LevelContentType.MapBounds)
            {
                return "MapBounds";
            }
            else if (type == LevelContentType.Enviroment)
            {
                return "Enviroment";
            }
            else
            {
                return string.Empty;
            }
        }
    }

}
