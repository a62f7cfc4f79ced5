/*
 * Starts the online services in a fixed order: analytics, then a background server time request,
 * then the NetworkApi and SocialManager components. Both components are added to this GameObject
 * and are exposed through the read-only properties.
 */
using Controllers.GameAnalytics;
using Network;
using UnityEngine;

namespace Controllers.MainManagers
{
    public class NetworkPartManager : MonoBehaviour
    {
        public IAnalyticsAdapter Analytics { get; private set; }
        
        public NetworkApi NetworkApi { get; private set; }
        
        public SocialManager SocialManager { get; private set; }

        public void Initialize()
        {
            StartAnalytics();

            ServerTimeManager.RefreshServerTimeAsync();

            NetworkApi = gameObject.AddComponent<NetworkApi>();
            NetworkApi.Initialize();

            SocialManager = gameObject.AddComponent<SocialManager>();
            SocialManager.Initialize();
        }

        private void StartAnalytics()
        {
            Analytics = gameObject.AddComponent<UnityAnalyticsAdapter>();

            // A session starts only if the analytics system reports that it is ready.
            if (Analytics.PrepareAnalyticsSystem())
            {
                Analytics.StartSession();
            }
        }
    }
}
