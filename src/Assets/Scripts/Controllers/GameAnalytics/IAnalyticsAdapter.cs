/*
 * Contract for an analytics backend: preparing it, starting sessions, logging screens and
 * categorized events.
 */
namespace Controllers.GameAnalytics
{
    public interface IAnalyticsAdapter
    {
        bool PrepareAnalyticsSystem();

        void StartSession();

        void LogScreen(string screen);

        void LogEvent(string eventCategory, string eventAction, string eventLabel, long value = 1);
    }
}
