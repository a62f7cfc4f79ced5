/*
 * Shows the player's cap balance and pays caps for a watched ad. Yes starts a coroutine that
 * polls, every _yieldTime, first for the ads helper to initialize and then for the zone to be
 * ready. Each wait gives up after _timeout and opens the warning dialog. Once ready, the ad is
 * shown with a callback that credits MoneyToWatch on a finished view and opens a warning
 * otherwise. _earnPressed blocks a second request while one is pending, and Back stops the
 * coroutine and returns to the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Models;
using Assets.Scripts.UI.MainMenuControllers;
using Assets.UnityAds.Scripts;
using UnityEngine;
using UnityEngine.Advertisements;

public class UiEarnMoneyPanel : UiMenuPanel
{
    /// <summary>
    /// Caps added per finished ad: a balance of 100 becomes 130.
    /// </summary>
    private const int MoneyToWatch = 30;
    private const int MoneyToTryWatch = 5;

    public UILabel MoneyAmountLabel;
    public UiMenuButton YesButton;
    public UiMenuButton BackButton;

    /// <summary>
    /// Stays false here, so ads are shown with pause enabled.
    /// </summary>
    private bool _disablePause = false;
    /// <summary>
    /// True from the coroutine's start until it gives up or hands the ad to Advertisement.Show.
    /// While it is set, Yes shows the not-available dialog instead of starting another request.
    /// </summary>
    private bool _earnPressed = false;

    private float _startTime;
    /// <summary>
    /// Empty means the default placement zone; it is turned into null before the Advertisement
    /// calls.
    /// </summary>
    private string _zoneID = string.Empty;
    /// <summary>
    /// Seconds each polling phase may last; with a 1 s step, a phase checks about 15 or 16 times
    /// before timing out.
    /// </summary>
    private float _timeout = 15f;
    private float _yieldTime = 1f;


    void Start()
    {
        // Start runs Init without parameters, so the listeners and balance label are set up when
        // the panel first appears.
        Init();
    }

    public override void Init(Dictionary<string, object> param = null)
    {
        base.Init(param);
        UIEventListener.Get(YesButton.gameObject).onClick = YesButtonClicked;
        UIEventListener.Get(BackButton.gameObject).onClick = BackButtonClicked;
        _disablePause = false;

        MoneyAmountLabel.text = PlayerCaps.GetCaps().ToString();
    }

    private void YesButtonClicked(GameObject go)
    {
        if (!_earnPressed)
        {
            StartCoroutine(ShowAddCoroutine());
        }
        else
        {
            UiMenuPanel panel = ShowPanel(WarningDialogPanelPrefabPath);
            UiWarningDialogPanel warningDialog = (UiWarningDialogPanel) panel;
            warningDialog.Init(new Dictionary<string, object>() {{"text", "ui-ads_not_available"}});
        }
    }

    private void BackButtonClicked(GameObject go)
    {
        // Stopping coroutines before clearing the flag keeps a pending poll from showing an ad or
        // dialog after the panel is left.
        StopAllCoroutines();
        _earnPressed = false;
        ShowPanel(MainMenuPrefabPath);
        Hide();
    }


    IEnumerator ShowAddCoroutine()
    {        
        _earnPressed = true;
        string zoneName = string.IsNullOrEmpty(_zoneID) ? "the default ad placement zone" : _zoneID;
        _startTime = Time.time;
        while (!UnityAdsHelper.isInitialized)
        {
            if (Time.time - _startTime > _timeout)
            {
                Debug.LogWarning("Unity Ads failed to initialize in a timely manner. Ad will not be shown on load.");
                UiMenuPanel panel = ShowPanel(WarningDialogPanelPrefabPath);
                UiWarningDialogPanel errorWindow = (UiWarningDialogPanel)panel;
                errorWindow.Init(new Dictionary<string, object>() { { "text", "ui-ads_not_available" } });
                _earnPressed = false;
                yield break;
            }

            yield return new WaitForSeconds(_yieldTime);
        }

        // The timeout is measured again from the start of this second phase, so each phase gets
        // the full _timeout.
        _startTime = Time.time;
        while (!UnityAdsHelper.isReady(_zoneID))
        {
            if (Time.time - _startTime > _timeout)
            {
                Debug.LogWarning(string.Format("The process of showing ads on load for {0} has timed out. Ad was not shown.", zoneName));
                UiMenuPanel panel = ShowPanel(WarningDialogPanelPrefabPath);
                UiWarningDialogPanel errorWindow = (UiWarningDialogPanel)panel;
                errorWindow.Init(new Dictionary<string, object>() { { "text", "ui-ads_not_available" } });
                _earnPressed = false;
                yield break;
            }

            yield return new WaitForSeconds(_yieldTime);
        }

        Debug.Log(string.Format("Ads for {0} are available and ready. Showing ad now...", zoneName));

        // Null selects the default zone in isReady and Show. Later runs keep null, which
        // IsNullOrEmpty still treats as the default.
        if (string.IsNullOrEmpty(_zoneID))
        {
            _zoneID = null;
        }

        if (!Advertisement.isReady(_zoneID))
        {
            Debug.LogWarning(string.Format("Unable to show ad. The ad placement zone ({0}) is not ready.", _zoneID == null ? "default" : _zoneID));
            UiMenuPanel panel = ShowPanel(WarningDialogPanelPrefabPath);
            UiWarningDialogPanel errorWindow = (UiWarningDialogPanel)panel;
            errorWindow.Init(new Dictionary<string, object>() { { "text", "ui-ads_not_available" } });
            _earnPressed = false;
            yield break;
        }

        ShowOptions options = new ShowOptions();
        options.pause = !_disablePause;
        options.resultCallback = EarnMoneyPanelHandleShowResult;

        Advertisement.Show(_zoneID, options);
        // Cleared once the ad is handed over, not when the result arrives; the reward depends only
        // on the callback.
        _earnPressed = false;
    }

    void EarnMoneyPanelHandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Reads the stored balance rather than the label, adds the reward, saves it and
                // shows the new total.
                int currentValue = PlayerCaps.GetCaps();
                currentValue += MoneyToWatch;
                PlayerCaps.WriteCaps(currentValue);
                MoneyAmountLabel.text = currentValue.ToString();
                break;
            case ShowResult.Skipped:
                UiMenuPanel panel = ShowPanel(WarningDialogPanelPrefabPath);
                UiWarningDialogPanel warningDialog = (UiWarningDialogPanel)panel;
                warningDialog.Init(new Dictionary<string, object> { { "text", "ui-ad_was_skipped" }});
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                panel = ShowPanel(WarningDialogPanelPrefabPath);
                warningDialog = (UiWarningDialogPanel)panel;
                warningDialog.Init(new Dictionary<string, object> { { "text", "ui-ads_not_available" } });
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
