/*
 * Holds the player's level, experience, free skill points and two per-skill maps, and converts
 * them to and from JSON; a null or JSON-null input yields a fresh level-1 profile with empty maps.
 */
using System.Collections.Generic;
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.Player
{
    public class PlayerSkillsSaveModel
    {
        public int CurrentPlayerLevel;
        public float Experience;
        public int FreeSkillPoints;
        /// <summary>
        /// Keyed by skill name and stored under the JSON key ProgressSkills.
        /// </summary>
        public Dictionary<string, float> ProgressSkils;
        public Dictionary<string, int> PointSkills;

        public PlayerSkillsSaveModel(JSONObject jsonObject = null)
        {
            // The IsNull check treats a JSON null node the same as a missing object; both fall
            // back to defaults, so the two maps exist when GetSerializedJson reads their Count.
            if (jsonObject == null || jsonObject.IsNull)
            {
                //по умолчанию
                CurrentPlayerLevel = 1;
                Experience = 0;
                FreeSkillPoints = 0;
                ProgressSkils = new Dictionary<string, float>();
                PointSkills = new Dictionary<string, int>();
                return;
            }

            // JSON keys differ from field names: PlayerLevel and PlayerExperience map to
            // CurrentPlayerLevel and Experience, and GetSerializedJson writes the same keys.
            CurrentPlayerLevel = jsonObject.GetIntField("PlayerLevel");
            Experience = jsonObject.GetFloatField("PlayerExperience");
            FreeSkillPoints = jsonObject.GetIntField("FreeSkillPoints");
            ProgressSkils = jsonObject.GetDictStringFloat("ProgressSkills");
            PointSkills = jsonObject.GetDictStringInt("PointSkills");
        }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("PlayerLevel", CurrentPlayerLevel);
            json.AddField("PlayerExperience", Experience);
            json.AddField("FreeSkillPoints", FreeSkillPoints);
            // An empty map writes no key at all, so a profile with no skills saves only the three
            // numbers; the map itself must be non-null for Count to run.
            if (ProgressSkils.Count > 0)
            {
                var progressSkillsDictJson = new JSONObject();
                foreach (var pair in ProgressSkils)
                {
                    progressSkillsDictJson.AddField(pair.Key, pair.Value);
                }

                json.AddField("ProgressSkills", progressSkillsDictJson);
            }

            if (PointSkills.Count > 0)
            {
                var skillPointsJson = new JSONObject();
                foreach (var pair in PointSkills)
                {
                    skillPointsJson.AddField(pair.Key, pair.Value);
                }

                json.AddField("PointSkills", skillPointsJson);
            }

            return json;
        }
    }
}
