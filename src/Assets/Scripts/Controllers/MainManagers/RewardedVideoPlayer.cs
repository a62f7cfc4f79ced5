using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using CommonDictionary = System.Collections.Generic.Dictionary<string, object>;

namespace Controllers.MainManagers
{
    public class RewardedVideoPlayer : MonoBehaviour
    {
        private GameManager _gameManager;

        private Coroutine _playAdCoroutine;

        private const int MoneyToWatch = 10;

        private const float WaitForAdTime = 5f;

        private bool _tryingToStartAd;
        [SerializeField]
        private bool testMode;
        [SerializeField]
        private string androidGameId = "YOUR_ANDROID_GAME_ID";
        [SerializeField]
        private string iosGameId = "YOUR_IOS_GAME_ID";

        private void Start()
        {
            InitializeAds();
        }

        private void InitializeAds()
        {
            if (Advertisement.isSupported && !Advertisement.isInitialized)
            {
                string gameId = null;
#if UNITY_IOS
                        gameId = iosGameId;
#else
                        gameId = androidGameId;
#endif
                Advertisement.Initialize(gameId, testMode);
            }
        }

        public void Initialize()
        {
            _gameManager = GameManager.Instance;
            _tryingToStartAd = false;
        }

        public void PlayAd()
        {
            if (!Advertisement.isInitialized)
            {
                InitializeAds();
                return;
            }
            if (_tryingToStartAd)
            {
                return;
            }
            _tryingToStartAd = true;
            _playAdCoroutine = StartCoroutine(PlayAdCoroutine());
        }

        public void StopAd()
        {
            if (_playAdCoroutine != null)
            {
                StopCoroutine(_playAdCoroutine);
                _tryingToStartAd = false;
            }
        }

        private IEnumerator PlayAdCoroutine()
        {
            //wait for ad can be ready
            for (float currentAdWaitTime = 0f; !Advertisement.IsReady() && currentAdWaitTime < WaitForAdTime; currentAdWaitTime += 0.1f)
            {
                yield return new WaitForSeconds(0.1f);
            }

            //try to play ad
            if (Advertisement.IsReady())
            {
                var options = new ShowOptions {resultCallback = VideoAdPlayerHandleShowResult};
                Advertisement.Show(options);
            }
            else
            {
                ShowErrorWindow();
                _tryingToStartAd = false;
            }
        }

        private void ShowErrorWindow()
        {
            var setupData = new CommonDictionary
            {
                {"text", "ui-ads_not_available"},
                {"title", "ui-warning"}
            };

            _gameManager.DisplayManager.ShowDialogView("WarningDialog", setupData);
        }

        private void VideoAdPlayerHandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:

                    var money = _gameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount();
                    money += MoneyToWatch;
                    _gameManager.DataManager.ShopManager.GameMoney.WriteMoney(money, MoneyToWatch);
                    break;

                case ShowResult.Skipped:

                    var setupData = new CommonDictionary
                    {
                        {"text", "ui-ad_was_skipped"},
                        {"title", "ui-warning"}
                    };

                    _gameManager.DisplayManager.ShowDialogView("WarningDialog", setupData);

                    break;
                case ShowResult.Failed:

                    ShowErrorWindow();
                    break;
            }

            _gameManager.DataManager.NetworkPart.Analytics.LogEvent("Watch video", "Watch video", "Watch video", 1);
            _tryingToStartAd = false;
        }
    }
}
