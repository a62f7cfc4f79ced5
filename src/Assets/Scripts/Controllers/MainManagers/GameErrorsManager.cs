using System.Collections.Generic;
using UnityEngine;

namespace Controllers.MainManagers
{
    /// <summary>
    /// Keeps the errors and exceptions that the game logs while it runs, for the in-game errors view.
    /// </summary>
    public static class GameErrorsManager
    {
        public static List<GameErrorData> GameErrors { get; private set; } = new List<GameErrorData>();

        public static void Initialize()
        {
            GameErrors = new List<GameErrorData>();
            Application.logMessageReceived -= OnLogMessageReceived;
            Application.logMessageReceived += OnLogMessageReceived;
        }

        private static void OnLogMessageReceived(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
            {
                GameErrors.Add(new GameErrorData(condition, stackTrace));
            }
        }
    }
}
