// Stand-in for Google Play Games plugin (third-party Unity asset, namespace GooglePlayGames):
// nobody is ever signed in, so every report answers "failed" to its callback and no UI opens.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform();
                }
                return _instance;
            }
        }

        private BasicApi.PlayGamesClientConfiguration _configuration;

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
            Instance._configuration = configuration;
        }

        /// <summary>
        /// Real Activate makes this platform Social.Active. Here it does nothing, so Social stays
        /// on Unity's default platform.
        /// </summary>
        public static void Activate()
        {
        }

        public UnityEngine.SocialPlatforms.ILocalUser localUser
        {
            get { return UnityEngine.Social.localUser; }
        }

        public BasicApi.Multiplayer.IRealTimeMultiplayerClient RealTime { get; } = new BasicApi.Multiplayer.RealTimeMultiplayerClient();

        public BasicApi.SavedGame.ISavedGameClient SavedGame { get; } = new BasicApi.SavedGame.SavedGameClient();

        public void Authenticate(Action<bool> callback, bool silent)
        {
            // The silent flag is ignored. Real silent sign-in tries without showing UI.
            localUser.Authenticate(callback);
        }

        public void SignOut()
        {
        }

        public void ShowLeaderboardUI()
        {
        }

        public void ShowAchievementsUI()
        {
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }

        public void SetStepsAtLeast(string achievementId, int steps, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }
}
