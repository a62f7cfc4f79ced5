/*
 * Sends analytics through Unity Analytics custom events. Each call becomes one CustomEvent, and
 * any parameters are packed into a string-to-object dictionary.
 */
using Controllers.MainManagers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace Controllers.GameAnalytics 
{
    public class UnityAnalyticsAdapter : MonoBehaviour, IAnalyticsAdapter
    {       
        /// <summary>
        /// Always reports ready, since no setup is done before StartSession or logging.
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
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("screen_name", screen);

            Analytics.CustomEvent("screen_view", data);
        }

        /// <summary>
        /// The category becomes the event name and the other arguments become parameters, so
        /// LogEvent("shop", "buy", "sword") sends event "shop" with eventAction "buy", eventLabel
        /// "sword" and value 1.
        /// </summary>
        public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value = 1)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();        
            data.Add("eventAction", eventAction);
            data.Add("eventLabel", eventLabel);
            data.Add("value", value);

            Analytics.CustomEvent(eventCategory, data);
        }
    }
}
