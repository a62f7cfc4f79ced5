/*
 * Restores achievement progress from encrypted PlayerPrefs and builds one achievement object per
 * supported template. It reports progress to Google Play Games. Init must run first because it
 * creates _allAchievements. Achievement objects call SendAchievementProgress as they advance.
 * SaveLocalAchievements writes their progress back under the same PlayerPrefs key, encrypted with
 * the same key string that Init decrypts with.
 */
using Controllers;
using Controllers.MainManagers;
using Tools.WorkWithFiles;
using GooglePlayGames;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Models.Achievements
{
    public class AchievementsController : MonoBehaviour
    {
        /// <summary>
        /// Keyed by the template key from ModelsData.Achievements; only template types handled in
        /// Init's switch get an entry.
        /// </summary>
        private Dictionary<string, BaseAchievement> _allAchievements;
        private const string LOCAL_SAVE_ACHIEVEMENTS = "LOCAL_SAVE_ACHIEVEMENTS";
        /// <summary>
        /// Used both to encrypt and to decrypt, so saves written with one value cannot be read with
        /// another.
        /// </summary>
        private const string AES_CACHE_KEY = "<AES_CACHE_KEY>";

        public void Init(GameManager gameManager)
        {
            // восстанавливаем сохранения
            JSONObject jsonAchievements;
            if (PlayerPrefs.HasKey(LOCAL_SAVE_ACHIEVEMENTS))
                jsonAchievements = new JSONObject(AES.Decrypt(PlayerPrefs.GetString(LOCAL_SAVE_ACHIEVEMENTS), AES_CACHE_KEY));
            else
                jsonAchievements = new JSONObject(JSONObject.Type.ARRAY);
            // The saved JSON maps template keys to progress objects. A key that is absent gives
            // null at the lookup below, so that achievement starts from zero.
            var serializedAchievements = MyJsonHelper.ConvertToDictStringObject(jsonAchievements);

            // распаковываем сохранения в ачивки
            _allAchievements = new Dictionary<string, BaseAchievement>();
            foreach (var achievement in ModelsManager.ModelsData.Achievements)
            {
                var serializedAchievementData = serializedAchievements.ContainsKey(achievement.Key) ? serializedAchievements[achievement.Key] : null;
                // Only "resource_mining" templates become objects. Other types are left out of the
                // dictionary, the save and Unlock.
                switch (achievement.Value.Type)
                {
                    case "resource_mining":
                        _allAchievements.Add(achievement.Key, new ResourceCollectAchievement(achievement.Value, this, serializedAchievementData));
                        break;
                }
            }
        }

        public void SaveLocalAchievements()
        {
            var json = GetSerializedJson().ToString();
            PlayerPrefs.SetString(LOCAL_SAVE_ACHIEVEMENTS, AES.Encrypt(json, AES_CACHE_KEY));
            PlayerPrefs.Save();
        }

        public void ShowUI()
        {
            // Nothing is shown when the user is not signed in. The cast below expects the active
            // social platform to be PlayGamesPlatform.
            if (!Social.localUser.authenticated)
                return;

            ((PlayGamesPlatform)Social.Active).ShowAchievementsUI();
        }

        /// <summary>
        /// Unlocks the achievements whose template type is the given one.
        /// </summary>
        public void Unlock(AchievementType achievementType)
        {
            foreach (var achievement in _allAchievements.Values)
            {
                // Compares the template's type string with the enum member's name, ignoring case.
                if (string.Equals(achievement.AchievementTemplate.Type, achievementType.ToString(), System.StringComparison.OrdinalIgnoreCase))
                {
                    // Pushes the remote step count to int.MaxValue to finish the achievement. The
                    // local CurrentValue and Unlocked are not changed.
                    PlayGamesPlatform.Instance.SetStepsAtLeast(achievement.AchievementTemplate.GoogleID, int.MaxValue, (success) => { });
                }
            }
        }

        public void SendAchievementProgress(BaseAchievement achievement)
        {
            // SetStepsAtLeast never lowers progress on the server, so repeated or stale sends do
            // no harm; the result callback is ignored.
            PlayGamesPlatform.Instance.SetStepsAtLeast(achievement.AchievementTemplate.GoogleID, achievement.CurrentValue, (success) => { });
        }

        private JSONObject GetSerializedJson()
        {
            var json = new JSONObject(JSONObject.Type.ARRAY);
            foreach (KeyValuePair<string, BaseAchievement> achievement in _allAchievements)
            {
                // One field per achievement key, with the same shape that Init reads back.
                json.AddField(achievement.Key, achievement.Value.GetSerializedJson());
            }
            return json;
        }
    }
}
