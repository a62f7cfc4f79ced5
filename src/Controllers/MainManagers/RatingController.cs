/*
 * Keeps each rating's accumulated progress, restores it from an encrypted PlayerPrefs entry and
 * reports changes to the Play Games leaderboard. Init must run first. It decrypts the saved JSON
 * into a name-to-int map, builds a Rating for every template in ModelsManager.ModelsData.Ratings
 * seeded with its saved value or 0, and subscribes to Topic.RatingUpdate. Each RatingChangeMessage
 * then adds its difference to the matching Rating and reports the new total. SaveLocalRatings
 * writes all totals back under the same key, and OnDestroy drops the subscription.
 */
using System.Collections.Generic;
using Controllers.MainManagers;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using GooglePlayGames;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.Ratins
{
    public class RatingsController : MonoBehaviour, ISubscriber
    {
        /// <summary>
        /// Keyed by rating template key. Only templates present at Init get an entry, so saved
        /// values for keys with no template are not carried over.
        /// </summary>
        private Dictionary<string, Rating> _allRatings;
        private const string LOCAL_SAVE_RATINGS = "LOCAL_SAVE_RATINGS";
        /// <summary>
        /// Gates both the leaderboard UI and score reporting, together with the authentication
        /// check.
        /// </summary>
        private bool _enableRatings = true;

        public RatingsController()
        {
        }

        public void Init(Controllers.GameManager gameManager)
        {
            JSONObject jsonObject;
            if (PlayerPrefs.HasKey(LOCAL_SAVE_RATINGS))
            {
                jsonObject = new JSONObject(AES.Decrypt(PlayerPrefs.GetString(LOCAL_SAVE_RATINGS), "RATINGS_AES_KEY_PLACEHOLDER"));
            }
            else
            {
                jsonObject = new JSONObject(JSONObject.Type.ARRAY);
            }

            var saveDict = MyJsonHelper.ConvertToDictStringInt(jsonObject);
            _allRatings = new Dictionary<string, Rating>();
            foreach (var ratingTemplate in ModelsManager.ModelsData.Ratings)
            {
                // Example: a save of {"kills":5} gives the "kills" rating progress 5, while a
                // template missing from the save starts at 0.
                var lastSavedResult = saveDict.ContainsKey(ratingTemplate.Key) ? saveDict[ratingTemplate.Key] : 0;

                _allRatings.Add(ratingTemplate.Key, new Rating(ratingTemplate.Value, lastSavedResult));
            }

            EventBus.Instance.Subscribe(Topic.RatingUpdate, this);
        }

        public void SaveLocalRatings()
        {
            var jsonObject = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var pair in _allRatings)
            {
                // Only Progress is stored; the template is looked up again from ModelsData on the
                // next Init.
                jsonObject.AddField(pair.Key, pair.Value.Progress);
            }

            PlayerPrefs.SetString(LOCAL_SAVE_RATINGS, AES.Encrypt(jsonObject.ToString(), "RATINGS_AES_KEY_PLACEHOLDER"));
            // Writes the preferences to disk right away instead of waiting for the application to
            // quit.
            PlayerPrefs.Save();
        }

        public void ShowUI()
        {
            if (!Social.localUser.authenticated || !_enableRatings)
                return;
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI();
        }

        public void ReceiveMessage(BaseEventBusMessage baseMessage)
        {
            if (baseMessage is null)
                return;
            var msg = baseMessage as RatingChangeMessage;
            // Messages that name a rating not loaded in Init are ignored.
            if (_allRatings.ContainsKey(msg.RatingName))
            {
                // Progress is cumulative: a Difference of 3 on progress 10 reports 13.
                _allRatings[msg.RatingName].Progress += msg.Difference;
                PublishRating(_allRatings[msg.RatingName]);
            }
        }

        private void PublishRating(Rating rating)
        {
            if (!Social.localUser.authenticated || !_enableRatings)
                return;
            // The callback ignores the result, so local progress stays updated whether or not the
            // report succeeds.
            PlayGamesPlatform.Instance.ReportScore(rating.Progress, rating.RatingTemplate.GoogleID,
                (success) => { });
        }

        private void OnDestroy()
        {
            EventBus.Instance.Unsubscribe(Topic.RatingUpdate, this);
        }
    }
}
