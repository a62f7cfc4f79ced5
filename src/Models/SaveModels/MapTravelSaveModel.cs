/*
 * Holds the saved state of a map journey and converts it to and from JSON: the transport id,
 * destination name, start time, whether the player is aboard, and start and end positions. The
 * JSON constructor reads the same keys that GetSerializedJson writes, so a saved journey restores
 * field for field. The start time is written in the round-trip "o" format and parsed back with
 * Convert.ToDateTime.
 */
using System;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.SaveModels
{
    public class MapTravelSaveModel
    {
        public string TransportId;
        public DateTime StartTime;
        public string ToPlaceName;
        public bool PlayerInside;
        public Vector3 StartPosition;
        public Vector3 EndPosition;

        public MapTravelSaveModel()
        {
        }

        /// <summary>
        /// Null or JSON-null data leaves every field at its default, as the parameterless
        /// constructor does; missing string fields become empty and a missing playerInside becomes
        /// false.
        /// </summary>
        public MapTravelSaveModel(JSONObject data)
        {
            if (data != null && !data.IsNull)
            {
                TransportId = MyJsonHelper.GetStringField(data, "transportId",
                    string.Empty);
                ToPlaceName = MyJsonHelper.GetStringField(data, "endPlace",
                    string.Empty);
                // Parses the "o" round-trip string that GetSerializedJson writes for StartTime.
                StartTime = Convert.ToDateTime(data["startTime"].str);
                PlayerInside = MyJsonHelper.GetBoolField(data, "playerInside",
                    false);
                StartPosition = MyJsonHelper.GetVector3Field(data, "startPosition");
                EndPosition = MyJsonHelper.GetVector3Field(data, "endPosition");
            }
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("transportId", TransportId);
            // The destination name goes under "endPlace", which the JSON constructor maps back to
            // ToPlaceName.
            json.AddField("endPlace", ToPlaceName);
            json.AddField("startTime", StartTime.ToString("o"));
            json.AddField("playerInside", PlayerInside);
            MyJsonHelper.AddVector3(json, StartPosition, "startPosition");
            MyJsonHelper.AddVector3(json, EndPosition, "endPosition");
            return json;
        }
    }
}
