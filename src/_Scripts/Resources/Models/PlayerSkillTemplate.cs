/*
 * Reads a skill's name, localized name, icon and point cap from JSON, and pairs such a template
 * with a player's current value, which grows through AddExperience up to a cap.
 */
using Tools.WorkWithFiles;
using UnityEngine;


namespace Models {
    public class PlayerSkillTemplate {
        public string Name;
        public string LocalizedName;
        public string Icon;
        public int MaxSkillPoints;

        public PlayerSkillTemplate(JSONObject json) {
            Name = MyJsonHelper.GetStringField(json, "name", string.Empty);
            LocalizedName = MyJsonHelper.GetStringField(json, "localized_name", string.Empty);
            Icon = MyJsonHelper.GetStringField(json, "icon", string.Empty);
            MaxSkillPoints = MyJsonHelper.GetIntField(json, "max_points", 0);
        }
    }

    public class PlayerSkill {
        public PlayerSkillTemplate SkillTemplate;
        public float Value;

        public PlayerSkill(PlayerSkillTemplate template, float value = 0f) {
            SkillTemplate = template;
            Value = value;
        }

        /// <summary>
        /// Caps at MaxSkillPoints when it is positive, otherwise at 100; e.g. cap 0, value 95 plus
        /// 10 gives 100. There is no lower bound, so negative experience can take the value below
        /// zero.
        /// </summary>
        public void AddExperience(float exp) {
            Value += exp;
            if (SkillTemplate.MaxSkillPoints > 0) {
                Value = Mathf.Min(Value,SkillTemplate.MaxSkillPoints);
            } else {
                Value = Mathf.Min(Value, 100);
            }
        }
    }
}
