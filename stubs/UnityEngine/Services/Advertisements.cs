// Stand-in for the Unity engine (UnityEngine.Advertisements): Unity Ads. There is never an ad: the service is
// unsupported, not initialized and never ready; Show reports a failure to its callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed = 0,
        Skipped = 1,
        Finished = 2
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported
        {
            get { return false; }
        }

        public static bool isInitialized
        {
            get { return false; }
        }

        /// <summary>
        /// Ignores both arguments; Unity initializes the ad service here.
        /// </summary>
        public static void Initialize(string gameId, bool testMode)
        {
        }

        public static bool IsReady()
        {
            return false;
        }

        public static void Show(ShowOptions options)
        {
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ShowResult.Failed);
            }
        }
    }
}
