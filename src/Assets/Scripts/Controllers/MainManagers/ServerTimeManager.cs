/*
 * Keeps server time and launch-time data in static state. RefreshServerTimeAsync sends a GET
 * request and stores the reply's Date header as CurrentServerTime, and WaitForServerTime blocks
 * until that reply arrives or the timeout passes. The span methods compare the stored server time
 * with launch times saved in PlayerPrefs.
 */
using RestSharp;
using System;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace Controllers.MainManagers
{
    public class ServerTimeManager
    {
        public static DateTime? CurrentServerTime { get; set; }

        public static DateTime? FirstLaunchTime { get; set; }
        public static RestClient Client { get; set; }

        private static TimeSpan? _timeSpanFromFirstLaunch;

        private static string LAST_LAUNCH_TIME = "LastLaunchTime";

        /// <summary>
        /// Starts signaled; each refresh swaps in an unsignaled event that only that request's
        /// callback sets.
        /// </summary>
        private static ManualResetEvent _serverTimeAnswered = new ManualResetEvent(true);

        public static void SetFirstLaunchTime()
        {
            // Writes the first launch time only once: an existing key or a missing server time
            // leaves PlayerPrefs untouched.
            if (PlayerPrefs.HasKey("FirstLaunchTime") || CurrentServerTime == null)
            {
                return;
            }

            PlayerPrefs.SetString("FirstLaunchTime", CurrentServerTime.ToString());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Calculate time span from first game launch
        /// </summary>
        /// <returns>Time span value or zero if it could not receive timer from server</returns>
        public static TimeSpan? GetTimeSpanFromFirstLaunch()
        {
            // Only a computed span is cached; the zero results below are not, so a later call can
            // still compute it once server time arrives. Example: first launch at 10:00 and server
            // time at 12:30 caches 2:30.
            if (_timeSpanFromFirstLaunch != null)
            {
                return _timeSpanFromFirstLaunch;
            }

            var firstLaunchDateTime = GetFirstLaunchTime();

            if (firstLaunchDateTime == null)
            {
                return TimeSpan.Zero;
            }

            if (CurrentServerTime != null)
            {
                _timeSpanFromFirstLaunch = (CurrentServerTime - firstLaunchDateTime);
                return _timeSpanFromFirstLaunch;
            }

            return TimeSpan.Zero;
        }

        /// <summary>
        /// Refresh server time asynchronously and store it
        /// </summary>
        public static void RefreshServerTimeAsync()
        {
            // The address comes from an environment variable with a local fallback, and the 5000
            // ms timeout also bounds WaitForServerTime.
            Client = new RestClient(Environment.GetEnvironmentVariable("GAME_SERVER_TIME_URL") ?? "http://127.0.0.1:8080/")
            {
                Timeout = 5000
            };
            var request = new RestRequest(Method.GET);

            // The callback captures this local event, so a reply to an older request sets its own
            // event rather than a newer one.
            var answered = _serverTimeAnswered = new ManualResetEvent(false);
            Client.ExecuteAsync(request, (response) =>
            {
                DateTime parseTime = new DateTime();
                var dateTime = response.Headers.FirstOrDefault(x => x.Name == "Date");
                // With no Date header, the wait is released and CurrentServerTime keeps its
                // previous value.
                if (dateTime == null || dateTime.Value == null)
                {
                    answered.Set();
                    return;
                }
                // Quotes are stripped before parsing. If parsing fails, TryParse leaves
                // DateTime.MinValue, and that value is still stored.
                DateTime.TryParse(dateTime.Value.ToString().Replace("\"", string.Empty), out parseTime);

                CurrentServerTime = parseTime;
                answered.Set();
            });
        }

        /// <summary>
        /// Wait for the answer of the server time request (at most the request's timeout)
        /// </summary>
        public static void WaitForServerTime()
        {
            // Needs RefreshServerTimeAsync to have run, since that call sets Client. WaitOne's
            // timed-out result is not returned, so callers check CurrentServerTime for null.
            _serverTimeAnswered.WaitOne(Client.Timeout);
        }

        /// <summary>
        /// Calculate time span from last game launch
        /// </summary>
        /// <returns>Time span value or null if it could not receive timer from server</returns>
        public static TimeSpan? GetTimeSpanFromLastLaunch()
        {
            var lastLaunchDateTime = GetLastLaunchTime();
            // Lifted subtraction: a null CurrentServerTime gives null.
            return CurrentServerTime - lastLaunchDateTime;
        }

        private static DateTime? GetFirstLaunchTime()
        {
            //get string value from player prefs
            if (PlayerPrefs.HasKey("FirstLaunchTime"))
            {
                var serializeModel = PlayerPrefs.GetString("FirstLaunchTime");
                DateTime firstLaunchTime;
                if (DateTime.TryParse(serializeModel, out firstLaunchTime))
                {
                    return firstLaunchTime;
                }

                // An unparseable or missing stored value falls back to the local DateTime.Now.
                return DateTime.Now;
            }
            else
            {
                return DateTime.Now;
            }
        }

        private static DateTime? GetLastLaunchTime()
        {
            //get string value from player prefs
            if (PlayerPrefs.HasKey(LAST_LAUNCH_TIME))
            {
                var serializeModel = PlayerPrefs.GetString(LAST_LAUNCH_TIME);

                if (!string.IsNullOrEmpty(serializeModel))
                {
                    DateTime lastLaunchTime;
                    // A non-empty but unparseable value yields DateTime.MinValue from TryParse.
                    DateTime.TryParse(serializeModel, out lastLaunchTime);
                    return lastLaunchTime;
                }

                return DateTime.Now;
            }
            else
            {
                return DateTime.Now;
            }
        }
    }
}
