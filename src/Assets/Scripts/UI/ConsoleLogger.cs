using UnityEngine;

namespace UI
{
    /// <summary>
    /// The log console: shows the log texts (multiplayer status and messages) in the game's log.
    /// </summary>
    public class ConsoleLogger
    {
        private static ConsoleLogger _instance;

        public static ConsoleLogger Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConsoleLogger();
                }
                return _instance;
            }
        }

        public void ShowLogText(string text)
        {
            Debug.Log(text);
        }
    }
}
