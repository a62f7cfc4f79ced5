/*
 * Shared progress state for an achievement: a current count and an unlocked flag, loaded from
 * saved JSON or starting at zero. Subclasses call Increment as events arrive. Increment stops
 * counting once unlocked, reports every step to the controller and calls OnUnlock once the finish
 * value is reached. GetSerializedJson writes the same two fields the constructor reads.
 */
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.Achievements
{
    public abstract class BaseAchievement
    {
        protected AchievementsController _achievementsController;

        public BaseAchievement(AchievementTemplate achievement, AchievementsController achievementsController, JSONObject json = null)
        {
            _achievementsController = achievementsController;
            AchievementTemplate = achievement;

            if (json != null && !json.IsNull)
            {
                CurrentValue = MyJsonHelper.GetIntField(json, "current_value", 0);
                Unlocked = MyJsonHelper.GetBoolField(json, "is_unlocked", false);
            }
            else
            {
                CurrentValue = 0;
                Unlocked = false;
            }
        }

        public AchievementTemplate AchievementTemplate { get; set; }
        public int CurrentValue { get; set; }
        public bool Unlocked { get; set; }

        protected void Increment(int amount)
        {
            if (!Unlocked)
            {
                CurrentValue += amount;
                // Progress can overshoot the finish value: with FinishValue 100, CurrentValue 95
                // and amount 10, the count becomes 105 and the achievement unlocks.
                Unlocked = CurrentValue >= AchievementTemplate.FinishValue;
                // Progress is sent even on the unlocking step, and before OnUnlock runs.
                _achievementsController.SendAchievementProgress(this);

                if (Unlocked)
                    OnUnlock();
            }
        }

        protected virtual void OnUnlock() { }

        public JSONObject GetSerializedJson()
        {
            var json = new JSONObject();
            json.AddField("current_value", CurrentValue);
            json.AddField("is_unlocked", Unlocked);
            return json;
        }
    }
}
