// Stand-in for the Unity engine (UnityEngine.Analytics): Unity Analytics. Events are accepted and dropped.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName)
        {
        }

        /// <summary>
        /// Drops the event; Unity Analytics records and sends it.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
        }
    }
}
