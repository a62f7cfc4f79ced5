/*
 * Collects the player's survival and activity counters into a flat JSON object and keeps that text
 * encrypted in PlayerPrefs until it is uploaded. It pushes the values both to the game server and
 * to Google Play Games leaderboards. Init must run first: it fills the rating-to-leaderboard
 * tables, and when a stored copy exists and the user is logged in, it decrypts the copy into
 * CurrentRatingsString, parses it with DeserializeRatingsToDict and sends the result both ways.
 * SaveLocalRatings refreshes the stored copy from GetSerializedJson. CurrentRatingsString is the
 * shared text that both Deserialize methods and the server send read.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Tools.WorkWithFiles;
using GooglePlayGames;
using GooglePlayGames.OurUtils;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Assets.Scripts.Models {
    public class RatingsController : MonoBehaviour {
        /// <summary>
        /// Set only by Init, and every path to the player, save data or server goes through it, so
        /// calling those methods before Init throws NullReferenceException.
        /// </summary>
        private GameManager _gameManager;

        /// <summary>
        /// PlayerPrefs key under which the encrypted ratings JSON is kept; the same string is also
        /// handed to the server save call.
        /// </summary>
        private const string NOT_UPLOADED_RATINGS = "NotUploadedRatings";

        /// <summary>
        /// Leaderboard IDs passed to ReportScore, one per RatingType, looked up through
        /// _typeToIDictionary.
        /// </summary>
        private const string DaysOnTheIsland = "LEADERBOARD_ID_DAYS_ON_THE_ISLAND";
        private const string BestHunter = "LEADERBOARD_ID_BEST_HUNTER";
        private const string BestMiner = "LEADERBOARD_ID_BEST_MINER";
        private const string BestWalker = "LEADERBOARD_ID_BEST_WALKER";
        private const string SkyscraperOwner = "LEADERBOARD_ID_SKYSCRAPER_OWNER";
        private const string BestFarmer = "LEADERBOARD_ID_BEST_FARMER";
        private const string BestDriver = "LEADERBOARD_ID_BEST_DRIVER";

        /// <summary>
        /// Second ID set, mapped per RatingType into _typeToIDictionaryIos by Init.
        /// </summary>
        private const string DaysOnTheIslandIos = "days_on_the_island";
        private const string BestHunterIos = "best_hunter";
        private const string BestMinerIos = "best_miner";
        private const string BestWalkerIos = "best_walker";
        private const string SkyscraperOwnerIos = "skyscraper_owner";
        private const string BestFarmerIos = "best_farmer";
        private const string BestDriverIos = "best_driver";

        /// <summary>
        /// JSON text of the latest ratings snapshot, written by Init and SaveLocalRatings and read
        /// by SendParsePlayerRatings and both Deserialize methods; null or empty means there is no
        /// snapshot.
        /// </summary>
        public string CurrentRatingsString { get; set; }

        /// <summary>
        /// RatingType to leaderboard ID, built in Init; UpdateRating throws KeyNotFoundException
        /// for a type that is missing here.
        /// </summary>
        private Dictionary<RatingType, string> _typeToIDictionary;
        private Dictionary<RatingType, string> _typeToIDictionaryIos;

        public void Init(GameManager gameManager) {
            _gameManager = gameManager;

            // The tables are filled before the upload below because SendSocialPlayerRatings
            // reaches UpdateRating, which looks IDs up here.
            _typeToIDictionary = new Dictionary<RatingType, string>();
            _typeToIDictionary[RatingType.DaysOnTheIsland] = DaysOnTheIsland;
            _typeToIDictionary[RatingType.BestHunter] = BestHunter;
            _typeToIDictionary[RatingType.BestMiner] = BestMiner;
            _typeToIDictionary[RatingType.BestWalker] = BestWalker;
            _typeToIDictionary[RatingType.SkyscraperOwner] = SkyscraperOwner;
            _typeToIDictionary[RatingType.BestFarmer] = BestFarmer;
            _typeToIDictionary[RatingType.BestDriver] = BestDriver;

            _typeToIDictionaryIos = new Dictionary<RatingType, string>();
            _typeToIDictionaryIos[RatingType.DaysOnTheIsland] = DaysOnTheIslandIos;
            _typeToIDictionaryIos[RatingType.BestHunter] = BestHunterIos;
            _typeToIDictionaryIos[RatingType.BestMiner] = BestMinerIos;
            _typeToIDictionaryIos[RatingType.BestWalker] = BestWalkerIos;
            _typeToIDictionaryIos[RatingType.SkyscraperOwner] = SkyscraperOwnerIos;
            _typeToIDictionaryIos[RatingType.BestFarmer] = BestFarmerIos;
            _typeToIDictionaryIos[RatingType.BestDriver] = BestDriverIos;

            Debug.Log("PlayerPrefs.HasKey(NOT_UPLOADED_RATINGS) " + PlayerPrefs.HasKey(NOT_UPLOADED_RATINGS));
            // Uploads only when a stored copy exists and the server user is logged in; otherwise
            // the stored copy stays in PlayerPrefs for a later Init.
            if (PlayerPrefs.HasKey(NOT_UPLOADED_RATINGS)
                && _gameManager.GameServerApi.User.IsLoggedIn) {
                var encryptedRatingsString = PlayerPrefs.GetString(NOT_UPLOADED_RATINGS);
                // The decrypted text replaces CurrentRatingsString, so the parse below and the
                // non-empty check in SendParsePlayerRatings both work on the stored snapshot.
                CurrentRatingsString = AES.Decrypt(encryptedRatingsString, "");
                Debug.Log("RATINGS FROM LOCAL" + CurrentRatingsString);
                // If the text is empty, the dictionary is empty, the server call is skipped and no
                // scores are reported.
                var playerModelRatings = DeserializeRatingsToDict();
                SendParsePlayerRatings(playerModelRatings);
                SendSocialPlayerRatings(playerModelRatings);
            }
        }

        /// <summary>
        /// Snapshots the counters via GetSerializedJson on the controller reached through the
        /// social manager, keeps the text in CurrentRatingsString and stores it encrypted under
        /// NOT_UPLOADED_RATINGS; PlayerPrefs.Save writes it to disk immediately instead of waiting
        /// for application quit.
        /// </summary>
        public void SaveLocalRatings() {
            var playerRatings = _gameManager.DataManager.SocialManager.RatingsController.GetSerializedJson();
            CurrentRatingsString = playerRatings.ToString();
            Debug.Log("SaveLocalRatings : " + CurrentRatingsString);
            PlayerPrefs.SetString(NOT_UPLOADED_RATINGS, AES.Encrypt(CurrentRatingsString, "ENCRYPTION_KEY_PLACEHOLDER"));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Reports one leaderboard score per dictionary entry; an empty dictionary reports nothing,
        /// and each report is dropped quietly by Increment when the user isn't authenticated.
        /// </summary>
        private void SendSocialPlayerRatings(Dictionary<RatingType, int> ratings) {
            Debug.Log("SendSocialPlayerRatings()");
            foreach (var rating in ratings) {
                UpdateRating(rating.Key, rating.Value);
            }
        }

        /// <summary>
        /// Sends the parsed dictionary to the server, but the gate is the raw text rather than the
        /// dictionary, so an empty CurrentRatingsString skips the call.
        /// </summary>
        private void SendParsePlayerRatings(Dictionary<RatingType, int> ratings) {
            if (!String.IsNullOrEmpty(CurrentRatingsString)) {
                Debug.Log("SendParsePlayerRatings() " + CurrentRatingsString);
                _gameManager.GameServerApi.SaveRatings(ratings, NOT_UPLOADED_RATINGS);
            }
            else {
                Debug.Log("SendParsePlayerRatings() is EMPTY");
            }
        }


        /// <summary>
        /// Gate checked together with authentication by ShowUI and Increment.
        /// </summary>
        private bool _enableRatings = true;

        /// <summary>
        /// Opens the Play Games leaderboard screen; the cast requires Social.Active to be a
        /// PlayGamesPlatform, and nothing is shown when the user isn't authenticated or ratings are
        /// disabled.
        /// </summary>
        public void ShowUI() {
            if (!Social.localUser.authenticated || !_enableRatings) {
                return;
            }

            ((PlayGamesPlatform) Social.Active).ShowLeaderboardUI();
        }

        /// <summary>
        /// Maps the rating type to its leaderboard ID and reports the score, which defaults to 1.
        /// </summary>
        public void UpdateRating(RatingType ratingType, int score = 1) {
            Increment(_typeToIDictionary[ratingType], score);
        }

        /// <summary>
        /// Submits score as the value for ratingId through ReportScore; the result callback is
        /// empty, so success or failure isn't acted on.
        /// </summary>
        private void Increment(string ratingId, int score = 1) {
            if (!Social.localUser.authenticated || !_enableRatings) {
                return;
            }

            PlayGamesPlatform.Instance.ReportScore(score, ratingId,
                (bool success) => { });
        }

        /// <summary>
        /// Builds the snapshot with RatingType names as keys, which is how DeserializeRatingsToDict
        /// and DeserializeRatingsToModel find the values again.
        /// </summary>
        public JSONObject GetSerializedJson() {
            var playerSaveModel = _gameManager.DataManager.SaveLoadManager.GameWorldSaveModel.PlayerSaveModel;
            var commonGameCycleTime = _gameManager.DataManager.CommonParameters.CommonGameCycleTime;
            // Counts whole game cycles played: subtracting the remainder leaves an exact multiple
            // before dividing, e.g. 250 seconds with a cycle of 100 gives (250 - 50) / 100 = 2,
            // and FloorToInt turns that into an int.
            var playerSurvivalDaysCounter = Mathf.FloorToInt(
                (playerSaveModel.TotalSecondsPlayed
                 - playerSaveModel.TotalSecondsPlayed % commonGameCycleTime) /
                commonGameCycleTime);

            var playerViewController = _gameManager.LevelManager.Player;
            var json = new JSONObject();

            json.AddField(RatingType.DaysOnTheIsland.ToString(), playerSurvivalDaysCounter);
            json.AddField(RatingType.BestHunter.ToString(), playerViewController.PlayerStatsController.Ratings.PlayerHunted);
            json.AddField(RatingType.BestMiner.ToString(), playerViewController.PlayerStatsController.Ratings.PlayerMined);
            // Walked and driven distances are floored to whole numbers before storing, e.g. 12.9
            // is stored as 12.
            json.AddField(
                RatingType.BestWalker.ToString(),
                Mathf.FloorToInt(playerViewController.PlayerStatsController.Ratings.PlayerWalked));
            json.AddField(RatingType.SkyscraperOwner.ToString(), playerViewController.PlayerStatsController.Ratings.PlayerBuilded);
            json.AddField(RatingType.BestFarmer.ToString(), playerViewController.PlayerStatsController.Ratings.PlayerFarmed);
            json.AddField(
                RatingType.BestDriver.ToString(),
                Mathf.FloorToInt(playerViewController.PlayerStatsController.Ratings.PlayerDrived));
            return json;
        }

        /// <summary>
        /// Returns one entry for each of the seven rating types, including DaysOnTheIsland, read
        /// from CurrentRatingsString; empty text yields an empty dictionary.
        /// </summary>
        public Dictionary<RatingType, int> DeserializeRatingsToDict() {
            var result = new Dictionary<RatingType, int>();
            if (!String.IsNullOrEmpty(CurrentRatingsString)) {
                Debug.Log("DeserializeRatingsToDict(): " + CurrentRatingsString);
                var json = new JSONObject(CurrentRatingsString);
                result.Add(
                    RatingType.DaysOnTheIsland,
                    json.GetIntField(
                        RatingType.DaysOnTheIsland.ToString()));
                result.Add(
                    RatingType.BestHunter,
                    json.GetIntField(
                        RatingType.BestHunter.ToString()));
                result.Add(
                    RatingType.BestMiner,
                    json.GetIntField(
                        RatingType.BestMiner.ToString()));
                result.Add(
                    RatingType.BestWalker,
                    json.GetIntField(
                        RatingType.BestWalker.ToString()));
                result.Add(
                    RatingType.SkyscraperOwner,
                    json.GetIntField(
                        RatingType.SkyscraperOwner.ToString()));
                result.Add(
                    RatingType.BestFarmer,
                    json.GetIntField(
                        RatingType.BestFarmer.ToString()));
                result.Add(
                    RatingType.BestDriver,
                    json.GetIntField(
                        RatingType.BestDriver.ToString()));
            }
            else {
                Debug.Log("DeserializeRatingsToDict(): is EMPTY");
            }

            return result;
        }

        /// <summary>
        /// Restores the six activity counters into the player's stats; DaysOnTheIsland is not
        /// restored because GetSerializedJson derives days from TotalSecondsPlayed.
        /// </summary>
        public void DeserializeRatingsToModel() {
            var playerViewController = _gameManager.LevelManager.Player;

            if (!String.IsNullOrEmpty(CurrentRatingsString)) {
                Debug.Log("DeserializeRatingsToModel(): " + CurrentRatingsString);
                var json = new JSONObject(CurrentRatingsString);
                playerViewController.PlayerStatsController.Ratings.PlayerHunted =
                    json.GetIntField(RatingType.BestHunter.ToString());
                playerViewController.PlayerStatsController.Ratings.PlayerMined =
                    json.GetIntField(RatingType.BestMiner.ToString());
                playerViewController.PlayerStatsController.Ratings.PlayerWalked =
                    json.GetIntField(RatingType.BestWalker.ToString());
                playerViewController.PlayerStatsController.Ratings.PlayerBuilded =
                    json.GetIntField(RatingType.SkyscraperOwner.ToString());
                playerViewController.PlayerStatsController.Ratings.PlayerFarmed =
                    json.GetIntField(RatingType.BestFarmer.ToString());
                playerViewController.PlayerStatsController.Ratings.PlayerDrived =
                    json.GetIntField(RatingType.BestDriver.ToString());
            }
            else {
                // With no snapshot, all six counters are reset to zero rather than left at their
                // previous values.
                Debug.Log("DeserializeRatingsToModel(): is EMPTY");
                playerViewController.PlayerStatsController.Ratings.PlayerHunted = 0;
                playerViewController.PlayerStatsController.Ratings.PlayerMined = 0;
                playerViewController.PlayerStatsController.Ratings.PlayerWalked = 0;
                playerViewController.PlayerStatsController.Ratings.PlayerBuilded = 0;
                playerViewController.PlayerStatsController.Ratings.PlayerFarmed = 0;
                playerViewController.PlayerStatsController.Ratings.PlayerDrived = 0;
            }
        }
    }
}
