/*
 * Shows a Unity Ads rewarded video and pays in-game money when it is watched to the end. PlayAd
 * starts ShowAddCoroutine, which polls once per second for up to 15 s for Ads to initialize, then
 * up to 15 s for the placement to be ready, checks once more and calls Advertisement.Show with
 * VideoAdPlayerHandleShowResult as the callback. _earnPressed blocks a second start while a
 * coroutine is running, and every exit path clears it. Deactivate also stops the coroutine and
 * clears the flag. Initialize must be called before an ad finishes, since the callback uses the
 * stored GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI.MainMenuControllers;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Assets.Scripts.Controllers.Shop
{
    public class RewardedVideoPlayer : MonoBehaviour
    {
        private const int MoneyToWatch = 30;

        private GameManager _gameManager;

        /// <summary>
        /// An empty id stands for the default placement and is turned into null before the ad is
        /// shown.
        /// </summary>
        private string _zoneID = string.Empty;

        private Coroutine _startAdCoroutine;
        /// <summary>
        /// The timeout applies to each waiting phase separately, and _yieldTime is the interval
        /// between polls, both in seconds.
        /// </summary>
        private float _timeout = 15f;
        private float _yieldTime = 1f;
        private bool _disablePause;
        private bool _earnPressed;
        private float _startTime;

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
        }


        public void Deactivate()
        {
            if(_startAdCoroutine != null)
                StopCoroutine(_startAdCoroutine);
            _earnPressed = false;
        }

        public void PlayAd()
        {
            // While a coroutine is running, a second press shows the unavailable warning instead
            // of starting another one.
            if (!_earnPressed)
            {
                _startAdCoroutine = StartCoroutine(ShowAddCoroutine());
            }
            else
            {
                var warn = UiMenuPanel.ShowPanel("WarningDialogPanel") as UiWarningDialogPanel;
                warn.Init(new Dictionary<string, object>()
                {
                    {"text", "ui-ads_not_available"}
                });
            }

        }

        private IEnumerator ShowAddCoroutine()
        {
            _earnPressed = true;
            // zoneName is used only in log messages.
            var zoneName = !string.IsNullOrEmpty(_zoneID) ? _zoneID : "the default ad placement zone";
            _startTime = Time.time;
            UiWarningDialogPanel w;
            while (!Advertisement.isInitialized)
            {
                // The coroutine gives up on the first poll taken more than 15 s after _startTime,
                // which is roughly 16 s in with 1 s polls.
                if (Time.time - _startTime > _timeout)
                {
                    Debug.LogWarning("Unity Ads failed to initialize in a timely manner. Ad will not be shown on load.");
                    w = UiMenuPanel.ShowPanel("WarningDialogPanel") as UiWarningDialogPanel;
                    w.Init(new Dictionary<string, object>()
                    {
                        {"text", "ui-ads_not_available"}
                    });
                    // Clearing the flag before leaving lets the player press the button again.
                    _earnPressed = false;
                    yield break;
                }
                else
                {
                    yield return new WaitForSeconds(_yieldTime);
                }
            }

            // Wait until the default zone is ready.
            _startTime = Time.time;
            // _startTime was reset just above, so waiting for readiness gets its own full 15 s
            // rather than whatever was left from initialization.
            while (!Advertisement.IsReady(_zoneID))
            {
                if (Time.time - _startTime > _timeout)
                {
                    Debug.LogWarning(string.Format(
                            "The process of showing ads on load for {0} has timed out. Ad was not shown.", zoneName));
                    w = UiMenuPanel.ShowPanel("WarningDialogPanel") as UiWarningDialogPanel;
                    w.Init(new Dictionary<string, object>()
                    {
                        {"text", "ui-ads_not_available"}
                    });
                    _earnPressed = false;
                    yield break;
                }
                else
                {
                    yield return new WaitForSeconds(_yieldTime);
                }
            }

// If Advertisement.IsReady passes for the default zone, then it is OK to show the default zone.
            Debug.Log(string.Format("Ads for {0} are available and ready. Showing ad now...", zoneName));
            if (string.IsNullOrEmpty(_zoneID))
            {
                // After this, IsReady and Show below receive null instead of an empty string, and
                // the log prints null as "default".
                _zoneID = null;
            }

// Check one more time if there is an ad available for the default ad placement zone.
            if (!Advertisement.IsReady(_zoneID))
            {
                Debug.LogWarning(string.Format("Unable to show ad. The ad placement zone ({0}) is not ready.", _zoneID ?? "default"));
                w = UiMenuPanel.ShowPanel("WarningDialogPanel") as UiWarningDialogPanel;
                w.Init(new Dictionary<string, object>()
                {
                    {"text", "ui-ads_not_available"}
                });
                _earnPressed = false;
                yield break;
            }

// Show an ad for the default ad placement zone.
            var options = new ShowOptions();
            options.resultCallback = VideoAdPlayerHandleShowResult;
            Advertisement.Show(_zoneID, options);
            // The flag is cleared as soon as Show returns, not in the result callback, so PlayAd
            // can start again before the result arrives.
            _earnPressed = false;
        }

        private void VideoAdPlayerHandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    // The reward is added to the current balance, for example 100 becomes 130.
                    // WriteMoney receives both the new total and the amount added.
                    int money = _gameManager.GameMoney.GetMoneyAmount();
                    money += MoneyToWatch;
                    _gameManager.GameMoney.WriteMoney(money,MoneyToWatch);
                    break;
                case ShowResult.Skipped:
                    var w = UiMenuPanel.ShowPanel("WarningDialogPanel") as UiWarningDialogPanel;
                    w.Init(new Dictionary<string, object>()
                    {
                        {"text", "ui-ad_was_skipped"}
                    });
                    Debug.Log("The ad was skipped before reaching the end.");
                    break;
                case ShowResult.Failed:
                    w = UiMenuPanel.ShowPanel("WarningDialogPanel") as UiWarningDialogPanel;
                    w.Init(new Dictionary<string, object>()
                    {
                        {"text", "ui-ads_not_available"}
                    });
                    Debug.LogError("The ad failed to be shown.");
                    break;
            }
            // The analytics event is logged for every result, including skipped and failed ads.
            _gameManager.DataManager.Analytics.LogEvent("Watch video", "Watch video", "Watch video", 1);

        }
    }
}
