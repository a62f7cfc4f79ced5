/*
 * Holds one achievement's definition read from JSON: its type and value strings, the per-platform
 * IDs and the count that completes it. A missing string field becomes empty and a missing finish
 * value becomes 0.
 */
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.Achievements
{
    public class AchievementTemplate
    {
        public AchievementTemplate(JSONObject json)
        {
            Type = MyJsonHelper.GetStringField(json, "type", string.Empty);
            Value = MyJsonHelper.GetStringField(json, "value", string.Empty);
            GoogleID = MyJsonHelper.GetStringField(json, "google_id", string.Empty);
            AppleID = MyJsonHelper.GetStringField(json, "apple_id", string.Empty);
            // With 0, the first Increment of any positive amount unlocks the achievement, because
            // BaseAchievement compares CurrentValue >= FinishValue.
            FinishValue = MyJsonHelper.GetIntField(json, "finish_value", 0);
        }

        public string Type { get; set; }
        public string Value { get; set; }
        public string GoogleID { get; set; }
        public string AppleID { get; set; }
        public int FinishValue { get; set; }
    }
}
