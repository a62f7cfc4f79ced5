/*
 * Wires each main menu button to a handler. Handlers open another panel and hide this one, load
 * the game scene, or call the Facebook SDK, Google Play achievements, analytics or the shop. The
 * Facebook invite, share and logout buttons start hidden and appear only after LoginCallback sees
 * a successful login. New game goes through a confirm dialog whose OnConfirm runs StartNewGame.
 * StartNewGame deletes the save, then loads the same scene that Continue loads.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Menu;
using Facebook;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Random = UnityEngine.Random;

public class UiMainMenuPanel : UiMenuPanel
{
    public GameObject NewGameButton;
    public GameObject ContinueGameButton;
    public GameObject OptionsButton;
    public GameObject EarnMoneyButton;
    public GameObject AchievementsButton;
    public GameObject AboutButton;
    public GameObject ExitButton;
    public GameObject FacebookButton;
    public GameObject AddFriendsButton;
    public GameObject FeedButton;
    public GameObject FacebookLogoutButton;
    public UILabel FacebookLabel;
    public UIGrid ButtonGrid;

    /// <summary>
    /// Found by object name in Init; the shop, analytics and achievements handlers all depend on
    /// it.
    /// </summary>
    private GameManager _gameManager;

    // Use this for initialization
    void Start()
    {        
        Init();
    }

    public override void Init(Dictionary<string, object> param = null)
    {
        base.Init(param);

        _gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        UIEventListener.Get(NewGameButton).onClick = NewGameClicked;
        UIEventListener.Get(ContinueGameButton).onClick = ContinueGameClicked;
        UIEventListener.Get(OptionsButton).onClick = OptionsClicked;
        UIEventListener.Get(EarnMoneyButton).onClick = OnShopClicked;
        UIEventListener.Get(AboutButton).onClick = AboutClicked;
        UIEventListener.Get(ExitButton).onClick = ExitClicked;
        // Unlike the other buttons, this handler is added with +=, so any onClick handler already
        // on the feed button is kept.
        UIEventListener.Get(FeedButton).onClick += ShareProgressClicked;
        UIEventListener.Get(AddFriendsButton).onClick = AddFriendsClicked;
        UIEventListener.Get(FacebookButton).onClick = FacebookClicked;
        UIEventListener.Get(FacebookLogoutButton).onClick = OnFacebookLogoutClick;
        UIEventListener.Get(AchievementsButton).onClick = AchievementsClicked;

        // The Facebook actions start hidden; LoginCallback and OnFacebookLogoutClick toggle them
        // from the login state.
        FacebookButton.SetActive(false);
        AddFriendsButton.SetActive(false);
        FeedButton.SetActive(false);
        FacebookLogoutButton.SetActive(false);
    }

    private void OnFacebookLogoutClick(GameObject go)
    {
        if (FB.IsLoggedIn)
        {
            FB.Logout();
            // The login state is read again after Logout, so a completed logout shows only the
            // login button and hides the other three.
            FacebookButton.SetActive(!FB.IsLoggedIn);
            AddFriendsButton.SetActive(FB.IsLoggedIn);
            FeedButton.SetActive(FB.IsLoggedIn);
            FacebookLogoutButton.SetActive(FB.IsLoggedIn);
        }
    }

    void Update()
    {       
    }

    private void NewGameClicked(GameObject go)
    {        
        // ShowPanel does not call Init, so the dialog is initialised here with the localization
        // key of its message before the title and the confirm handler are set.
        var panel = ShowPanel(ConfirmDialogPanelPrefabPath);
        var dialog = (UiConfirmDialogPanel)panel;
        dialog.Init(new Dictionary<string, object> { { "text", "ui-confirm_delete_progress" } });
        dialog.TitleLabel.text = Localization.Get("ui-warning");
        dialog.OnConfirm += StartNewGame;
    }

    private void ContinueGameClicked(GameObject go)
    {
        // Continue keeps the existing save and loads the scene "SmallIsland" with the loading
        // screen shown first.
        ShowPanel(LoadingScreenPrefabPath);
        Application.LoadLevel("SmallIsland");
        Hide();
    }

    private void OptionsClicked(GameObject go)
    {
        ShowPanel(OptionsPanelPrefabPath);
        Hide();
    }

    private void EarnMoneyClicked(GameObject go)
    {
        ShowPanel(EarnMoneyPanelPrefabPath);
        Hide();
    }

    private void OnShopClicked(GameObject go)
    {
        // The shop is instantiated directly under the first UIRoot rather than through ShowPanel.
        // OnlyPurchase is set before Init runs, and the menu is not hidden.
        GameObject shopViewPrefab = Resources.Load<GameObject>("Prefabs/UI/IngameShopPanel");
        var shopObject = NGUITools.AddChild(UIRoot.list[0].gameObject, shopViewPrefab);
        var shopView = shopObject.GetComponent<UiIngameShopView>();
        shopView.OnlyPurchase = true;
        shopView.Init(_gameManager);
    }

    private void AboutClicked(GameObject go)
    {
        ShowPanel(AboutPanelPrefabPath);
        Hide();
    }

    private void ExitClicked(GameObject go)
    {
        Application.Quit();
    }


    private void FacebookClicked(GameObject go)
    {        
        // Requests profile, publish and friends permissions; LoginCallback handles the outcome.
        FB.Login("public_profile,publish_actions,user_friends", LoginCallback);
    }

    void LoginCallback(FBResult result)
    {
        // An error takes precedence over the login state. A result with no error but no login is
        // treated as a cancel. Only a real login reveals the Facebook buttons and logs the
        // analytics event with the user id.
        if (result.Error != null)
        {
            Debug.Log("Error Response:\n" + result.Error);
        }
        else if (!FB.IsLoggedIn)
        {
            Debug.Log("Login cancelled by Player");
        }
        else
        {            
            FacebookButton.SetActive(false);
            AddFriendsButton.SetActive(true);
            FeedButton.SetActive(true);   
            FacebookLogoutButton.SetActive(true);
            // Reposition re-lays the grid so the newly shown buttons take their places.
            ButtonGrid.Reposition();

            _gameManager.Analytics.LogEvent("Connect to facebook", "Connect to facebook", FB.UserId, 1);
        }
    }

    private void AddFriendsClicked(GameObject go)
    {
        // Sends an invite request with a message and a title; AddFriendsCallback handles the
        // response.
        FB.AppRequest(
			"I'm game in Ocean is home: island survival, check it out!",
            null,
            null,
            null,
            null,
            50,
            string.Empty,
            "Play Ocean is home: island survival with me",
            AddFriendsCallback
        );
    }

    protected void AddFriendsCallback(FBResult result)
    {
        string txt = null;
        Texture2D texture = null;
        // The result is checked in order: error, then text, then texture. The "Add friends"
        // analytics event is logged only for a text or texture response, not for errors or empty
        // results.
        if (!string.IsNullOrEmpty(result.Error))
        {
            txt = "Error Response:\n" + result.Error;
        }
        else if (!string.IsNullOrEmpty(result.Text))
        {
            txt = "Success Response:\n" + result.Text;            
            _gameManager.Analytics.LogEvent("Add friends", "Add friends", "Add friends", 1);
        }
        else if (result.Texture != null)
        {
            texture = result.Texture;
            txt = "Success Response: texture\n";
            _gameManager.Analytics.LogEvent("Add friends", "Add friends", "Add friends", 1);
        }
        else
        {
            txt = "Empty Response\n";
        }
    }
	
    private void ShareProgressClicked(GameObject go)
    {
        // Posts to the player's feed only while logged in, using a localized caption, and logs a
        // "Feed" analytics event after the call.
        if (FB.IsLoggedIn)
        {
            FB.Feed(
                FB.UserId,
                "https://play.google.com/store/apps/details?id=com.example.oceanishome",
                Localization.Get("I_survive_on_island"),
                string.Empty,
                string.Empty,
                "https://images.example/oceanishome/feed.jpg",
                string.Empty,
                string.Empty, string.Empty, string.Empty
                );

            _gameManager.Analytics.LogEvent("Feed", "Feed", "Feed", 1);
        }
    }
	

    private void AchievementsClicked(GameObject go)
    {       
        // Opens the Google Play Services achievements screen through the GameManager's controller.
        _gameManager.GooglePlayServicesController.Achievements.ShowUI();
    }

    private void StartNewGame()
    {
        // Deleting "Save01" is what makes this a new game; the scene load after it matches
        // ContinueGameClicked.
        PlayerPrefs.DeleteKey("Save01");
        ShowPanel(LoadingScreenPrefabPath);
        Application.LoadLevel("SmallIsland");
        Hide();
    }
}
