using Models.Achievements;
using Models.Ratins;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.Networking;

namespace Controllers
{
	public class SocialManager : MonoBehaviour
	{
	    private GameManager _gameManager;

        #region Public API


        public AchievementsController AchievementsController { get; private set; }
        public RatingsController RatingsController { get; private set; }

        public bool IsInitialized { get; set; }

        public void Initialize()
	    {
	        _gameManager = GameManager.Instance;

            RatingsController = gameObject.AddComponent<RatingsController>();
	        RatingsController.Init(_gameManager);
	        AchievementsController = gameObject.AddComponent<AchievementsController>();
	        AchievementsController.Init(_gameManager);

            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                // enables saving game progress.
                .EnableSavedGames()
                .Build();

            PlayGamesPlatform.InitializeInstance(config);

            // Activate the Google Play Games platform
            PlayGamesPlatform.Activate();


            if (!Social.localUser.authenticated)
            {
                // This will bring up native dialog, asking a user to login into google play.
                // Or to sign up if he was not playing before.
                Social.localUser.Authenticate((bool success) =>
                {
                    if (success)
                    {
                        IsInitialized = true;
                    }
                });
            }

        }
	    #endregion

	}
}
