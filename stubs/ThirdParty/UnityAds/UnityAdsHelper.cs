// Stand-in for the Unity Ads asset package's helper script (third-party Unity asset, namespace
// Assets.UnityAds.Scripts): there is no ad service, so it never initializes and no ad is ready.
namespace Assets.UnityAds.Scripts
{
    public static class UnityAdsHelper
    {
        public static bool isInitialized
        {
            get { return false; }
        }

        public static bool isReady(string zoneId)
        {
            return false;
        }
    }
}
