/*
 * Sends game analytics to Unity Analytics as custom events: a session start, screen views that
 * carry the screen name, and generic events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.Scripts.Controllers.GameAnalytics
{
    public class UnityAnalyticsAdapter : MonoBehaviour, IAnalyticsAdapter
    {
        /// <summary>
        /// Needs no setup, so it always reports ready.
        /// </summary>
        public bool PrepareAnalyticsSystem()
        {
            return true;
        }

        public void StartSession()
        {
            Analytics.CustomEvent("start_session");
        }

        public void LogScreen(string screen)
        {
            var eventParams = new Dictionary<string, object>();
            eventParams.Add("screen_name", screen);
            Analytics.CustomEvent("screen_view", eventParams);
        }

        /// <summary>
        /// The category becomes the event name; action, label and value are sent as parameters,
        /// with value defaulting to 1.
        /// </summary>
        public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value = 1)
        {
            var eventParams = new Dictionary<string, object>();
            eventParams.Add("eventAction", eventAction);
            eventParams.Add("eventLabel", eventLabel);
            eventParams.Add("value", value);
            Analytics.CustomEvent(eventCategory, eventParams);
        }
    }
}
