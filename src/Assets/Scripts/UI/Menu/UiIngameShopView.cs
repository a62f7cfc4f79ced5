/*
 * Builds an in-game shop panel with four tabs. Three tabs hold grids of item slots for supplies,
 * recipes and placeable things, all filled during Init. The fourth holds six fixed currency packs
 * backed by the Soomla store service. Init wires every click handler, creates one slot per catalog
 * item, binds the packs to store ids, opens the dollars tab and shows the balance. A separate
 * earn-money path polls Unity Ads in a coroutine until an ad is ready, shows it, and on a finished
 * view adds caps through PlayerCaps; failures open a warning panel built by ShowPanel.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.Items.Common;
using Assets.Scripts.Models.Items.Construction;
using Assets.Scripts.Models.Items.Food;
using Assets.Scripts.Models.Items.Interior.Furniture;
using Assets.Scripts.Models.Items.Interior.Rugs;
using Assets.Scripts.Models.Items.Others;
using Assets.Scripts.Models.Items.Others.Rugs;
using Assets.Scripts.Models.Items.Recipes;
using Assets.Scripts.Models.Items.Recipes.Furniture;
using Assets.Scripts.Models.Items.Recipes.Rugs;
using Assets.Scripts.Test;
using Assets.Scripts.UI.Craft;
using Assets.Scripts.UI.Hud;
using Assets.Scripts.UI.Menu;
using Assets.UnityAds.Scripts;
using Assets.Scripts.Managers;
using Soomla.Store;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Assets.Scripts.UI.Menu
{
    /// <summary>
    /// Init must run before any handler, because it attaches all listeners and creates every slot
    /// the tabs display.
    /// </summary>
    public class UiIngameShopView : UIView
    {
        /// <summary>
        /// When true, each tab switch hides the main, recipe and thing buttons, leaving only the
        /// dollars tab reachable. It is applied inside SelectCategory, so it must be set before
        /// Init selects the first tab.
        /// </summary>
        public bool OnlyPurchase { get; set; }

        public GameObject CloseWindowButton;
        public GameObject ShopSlotPrefab;
        
        public UIScrollView ScrollView;
        public UIGrid DollarsGrid;
        public UIGrid MainGrid;
        public UIGrid RecipesGrid;
        public UIGrid ThingsGrid;

        public UILabel CurrentBalance;
        public GameObject EarnMoneyButton;

        public GameObject DollarsCategoryButton;
        public GameObject MainCategoryButton;
        public GameObject RecipeCategoryButton;
        public GameObject ThingCategoryButton;

        public UISprite DollarsCategoryBackground;
        public UISprite MainCategoryBackground;
        public UISprite RecipeCategoryBackground;
        public UISprite ThingCategoryBackground;

        public Color CategoryActiveColor;
        public Color CategoryInactiveColor;
      
        /// <summary>
        /// Pre-placed purchase slots that Init binds to product ids and names from
        /// OceanIsHomeAssets, so all six must be assigned in the scene.
        /// </summary>
        public ShopIAPSlotController DollarsItem1500;
        public ShopIAPSlotController DollarsItem3000;
        public ShopIAPSlotController DollarsItem7000;
        public ShopIAPSlotController DollarsItem12000;
        public ShopIAPSlotController DollarsItem18000;
        public ShopIAPSlotController DollarsItem100000;

        /// <summary>
        /// Caps granted when a rewarded ad plays to its end; a balance of 120 becomes 150 after one
        /// finished ad.
        /// </summary>
        private const int MoneyToWatch = 30;
        private const int MoneyToTryWatch = 5;
        /// <summary>
        /// Kept false, so ShowOptions.pause is set to true and the game pauses while the ad plays.
        /// </summary>
        private bool _disablePause = false;
        /// <summary>
        /// Set while the ad coroutine runs; a second earn click during that time opens the warning
        /// dialog instead of starting another coroutine.
        /// </summary>
        private bool _earnPressed = false;
        /// <summary>
        /// Time.time at the start of the current polling phase; it is reset between the
        /// initialisation wait and the readiness wait so each phase gets its own timeout.
        /// </summary>
        private float _startTime;

        /// <summary>
        /// Paths handed to ShowPanel, which loads them through Resources.Load, so they are relative
        /// to a Resources folder and carry no file extension.
        /// </summary>
        public static string MainMenuPrefabPath = "Prefabs/UI/MainMenu/MainMenuPanel";
        public static string OptionsPanelPrefabPath = "Prefabs/UI/MainMenu/OptionsPanel";
        public static string LoadingScreenPrefabPath = "Prefabs/UI/MainMenu/LoadingScreen";
        public static string EarnMoneyPanelPrefabPath = "Prefabs/UI/MainMenu/EarnMoneyPanel";
        public static string AboutPanelPrefabPath = "Prefabs/UI/MainMenu/AboutPanel";
        public static string WarningDialogPanelPrefabPath = "Prefabs/UI/MainMenu/WarningDialogPanel";
        public static string ConfirmDialogPanelPrefabPath = "Prefabs/UI/MainMenu/ConfirmDialogPanel";
        public static string SettingsScrollBarPrefabPath = "Prefabs/UI/MainMenu/SettingsScrollBar";
        
        /// <summary>
        /// Catalog lists for the three item tabs; each list's order is the order in which slots are
        /// added as children of its grid.
        /// </summary>
        private List<ItemBase> _mainItems = new List<ItemBase>();
        private List<ItemBase> _recipeItems = new List<ItemBase>();
        private List<ItemBase> _thingItems = new List<ItemBase> ();
        /// <summary>
        /// An empty value means the default ad zone; the coroutine turns it into null before
        /// calling Advertisement.
        /// </summary>
        private string _zoneID = string.Empty;
        /// <summary>
        /// Seconds a polling phase may wait, checked once every _yieldTime. With 15 and 1, a phase
        /// gives up on the poll at about 16 seconds, so both phases together can wait around 32
        /// seconds.
        /// </summary>
        private float _timeout = 15f;
        private float _yieldTime = 1f;

        public override void Init (GameManager gameManager)
        {
            base.Init (gameManager);

            // Starts in-app billing in the background for as long as the view is open; Hide stops
            // it again.
            SoomlaStore.StartIabServiceInBg();

            // NGUI's UIEventListener passes the clicked GameObject to each handler.
            UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
            UIEventListener.Get(EarnMoneyButton).onClick += YesButtonClicked;

            // All four tab buttons share one handler that dispatches on the button object's name,
            // so renaming a button in the scene changes which tab it opens.
            UIEventListener.Get(DollarsCategoryButton).onClick += SelectCategory;
            UIEventListener.Get(MainCategoryButton).onClick += SelectCategory;
            UIEventListener.Get(RecipeCategoryButton).onClick += SelectCategory;
            UIEventListener.Get(ThingCategoryButton).onClick += SelectCategory;
            _mainItems.Add(new MedKitSmall());
                _mainItems.Add(new MedKitMedium());
               _mainItems.Add (new MedKitLarge());
                _mainItems.Add(new CoffeePack());
                _mainItems.Add(new BottledWater());
                _mainItems.Add(new CannedFood());
                
               _recipeItems.Add(new BedRecipe());
                
               _recipeItems.Add(new ClosedCupboardRecipe());
               _recipeItems.Add(new DinnerDeskRecipe());
              _recipeItems.Add(new OfficeDeskRecipe());
                _recipeItems.Add(new RoomDividerCupboardRecipe());
                

             
               
              _recipeItems.Add(new ZebraRugRecipe());
              _recipeItems.Add(new SquareRugRecipe());
               _recipeItems.Add(new BearRugRecipe());
                
                
                _recipeItems.Add(new CyrcleRugRecipe());
              _recipeItems.Add(new CoffeeRugRecipe());
                _recipeItems.Add(new SheepRugRecipe());
              _recipeItems.Add(new OldRugRecipe());
                _recipeItems.Add(new ChildhoodRugRecipe());
                _recipeItems.Add(new TraditionalRugRecipe());
                _recipeItems.Add(new ModernRugRecipe());


            _recipeItems.Add (new WilsonRecipe ());
            
            _thingItems.Add(new GlassWindowWall());
            _thingItems.Add(new BedItem());
            _thingItems.Add(new OfficeDeskItem());
            _thingItems.Add(new DinnerDeskItem());
            _thingItems.Add(new ClosedCupboardItem());
            _thingItems.Add(new RoomDividerCupboardItem());
            
                        _thingItems.Add(new ZebraRug());
                         _thingItems.Add(new BearRug());
           _thingItems.Add(new CyrcleRug());
                _thingItems.Add(new CoffeeRug());
           
                _thingItems.Add(new SquareRug());
            _thingItems.Add(new SheepRug());
           
                _thingItems.Add(new OldRug());
            _thingItems.Add(new ChildhoodRug());
            _thingItems.Add(new TraditionalRug());
                _thingItems.Add(new ModernRug());

            _thingItems.Add(new Wilson());
            
            // Each slot is created under its grid and given the item, the player and this view. It
            // is also linked to the shared scroll view, so dragging on a slot scrolls the panel.
            foreach (var item in _mainItems)
            {
                var slot = NGUITools.AddChild(MainGrid.gameObject, ShopSlotPrefab);
                var slotController = slot.GetComponent<ShopSlotController>();
                slotController.Init(item, gameManager.Player, this);
                slot.GetComponent<UIDragScrollView>().scrollView = ScrollView;
            }

            foreach (var item in _recipeItems)
            {
                var slot = NGUITools.AddChild(RecipesGrid.gameObject, ShopSlotPrefab);
                var slotController = slot.GetComponent<ShopSlotController>();
                slotController.Init(item, gameManager.Player, this);
                slot.GetComponent<UIDragScrollView>().scrollView = ScrollView;
            }

            foreach (var item in _thingItems)
            {
                var slot = NGUITools.AddChild(ThingsGrid.gameObject, ShopSlotPrefab);
                var slotController = slot.GetComponent<ShopSlotController>();
                slotController.Init(item, gameManager.Player, this);
                slot.GetComponent<UIDragScrollView>().scrollView = ScrollView;
            }

            // Binds each pre-placed pack slot to its store product id and display name.
            DollarsItem1500.Init(OceanIsHomeAssets.BUY_1500_SUVG.ItemId, OceanIsHomeAssets.BUY_1500_SUVG.Name);
            DollarsItem3000.Init(OceanIsHomeAssets.BUY_3000_SUVG.ItemId, OceanIsHomeAssets.BUY_3000_SUVG.Name);
            DollarsItem7000.Init(OceanIsHomeAssets.BUY_7000_SUVG.ItemId, OceanIsHomeAssets.BUY_7000_SUVG.Name);
            DollarsItem12000.Init(OceanIsHomeAssets.BUY_12000_SUVG.ItemId, OceanIsHomeAssets.BUY_12000_SUVG.Name);
            DollarsItem18000.Init(OceanIsHomeAssets.BUY_18000_SUVG.ItemId, OceanIsHomeAssets.BUY_18000_SUVG.Name);
            DollarsItem100000.Init(OceanIsHomeAssets.BUY_100000_SUVG.ItemId, OceanIsHomeAssets.BUY_100000_SUVG.Name);

            // Runs after the slots exist, so the shown grid repositions with its children in
            // place; it also applies OnlyPurchase for the first time.
            SelectCategory("DollarsCategory");

            // Keeps the balance label in step with any later change to caps that GameManager
            // reports.
            GameManager.OnChangeCapsAction += UpdateCaps;

            RefreshBalance();  
        }

        /// <summary>
        /// Writes only the number, whereas RefreshBalance puts the localized label in front of it.
        /// </summary>
        void UpdateCaps()
        {
           CurrentBalance.text = PlayerCaps.GetCaps().ToString();
        }

        /// <summary>
        /// Click entry point: the clicked button's GameObject name chooses the tab.
        /// </summary>
        private void SelectCategory(GameObject go)
        {
            SelectCategory(go.name);
        }

        /// <summary>
        /// Each branch marks one tab background active, shows only that tab's grid and repositions
        /// it. An unrecognised name leaves the grids unchanged, but still applies OnlyPurchase and
        /// resets the scroll.
        /// </summary>
        private void SelectCategory(string name)
        {
            if (name == "MainCategory")
            {
                MainCategoryBackground.color = CategoryActiveColor;
                RecipeCategoryBackground.color = CategoryInactiveColor;
                ThingCategoryBackground.color = CategoryInactiveColor;
                DollarsCategoryBackground.color = CategoryInactiveColor;

                MainGrid.gameObject.SetActive(true);
                RecipesGrid.gameObject.SetActive(false);
                ThingsGrid.gameObject.SetActive(false);
                DollarsGrid.gameObject.SetActive(false);
                MainGrid.Reposition();
            }
            else if (name == "RecipeCategory")
            {
                MainCategoryBackground.color = CategoryInactiveColor;
                RecipeCategoryBackground.color = CategoryActiveColor;
                ThingCategoryBackground.color = CategoryInactiveColor;
                DollarsCategoryBackground.color = CategoryInactiveColor;

                MainGrid.gameObject.SetActive(false);
                RecipesGrid.gameObject.SetActive(true);
                ThingsGrid.gameObject.SetActive(false);
                DollarsGrid.gameObject.SetActive(false);
                RecipesGrid.Reposition();
            }
            else if (name == "ThingsCategory")
            {
                MainCategoryBackground.color = CategoryInactiveColor;
                RecipeCategoryBackground.color = CategoryInactiveColor;
                ThingCategoryBackground.color = CategoryActiveColor;
                DollarsCategoryBackground.color = CategoryInactiveColor;

                MainGrid.gameObject.SetActive(false);
                RecipesGrid.gameObject.SetActive(false);
                ThingsGrid.gameObject.SetActive(true);
                DollarsGrid.gameObject.SetActive(false);
                ThingsGrid.Reposition();
            }
            else if (name == "DollarsCategory")
            {
                MainCategoryBackground.color = CategoryInactiveColor;
                RecipeCategoryBackground.color = CategoryInactiveColor;
                ThingCategoryBackground.color = CategoryInactiveColor;
                DollarsCategoryBackground.color = CategoryActiveColor;

                MainGrid.gameObject.SetActive(false);
                RecipesGrid.gameObject.SetActive(false);
                ThingsGrid.gameObject.SetActive(false);
                DollarsGrid.gameObject.SetActive(true);
                DollarsGrid.Reposition();

            }
            
            // Reapplied on every switch, so the hidden buttons stay hidden whichever tab is
            // chosen.
            if (OnlyPurchase)
            {
                MainCategoryButton.SetActive(false);
                RecipeCategoryButton.SetActive(false);
                ThingCategoryButton.SetActive(false);
            }
            

            // Moves the shared scroll view back to its start, so the newly shown grid is not left
            // at the previous tab's scroll offset.
            ScrollView.ResetPosition();
        }

        /// <summary>
        /// Reads the stored balance on each call and joins the localized label and the value with a
        /// colon.
        /// </summary>
        public void RefreshBalance()
        {
            CurrentBalance.text = Localization.Get("menu-balance") + " : " + PlayerCaps.GetCaps(); 
        }

        /// <summary>
        /// Destroying the view's GameObject also stops any running ad coroutine, because Unity
        /// halts coroutines on a destroyed MonoBehaviour.
        /// </summary>
        private void CloseWindow(GameObject go)
        {
            Destroy(gameObject);
        }

        private void YesButtonClicked(GameObject go)
        {
            Debug.Log("yes");
            
            // Only the first click starts the ad flow; any click while it runs is answered with
            // the warning dialog.
            if (!_earnPressed)
            {
                StartCoroutine(ShowAddCoroutine());
            }
            else
            {
                var warningDialog = ShowPanel(WarningDialogPanelPrefabPath) as UiWarningDialogPanel;
                warningDialog.Init(new Dictionary<string, object>() {{"text", "ui-ads_not_available"}});
            }
        }
        /// <summary>
        /// Works in three steps: wait for UnityAdsHelper to initialise, wait for the zone to report
        /// ready, then confirm with Advertisement and show the ad. Each failure opens the warning
        /// panel and clears _earnPressed, so the earn button works again.
        /// </summary>
        IEnumerator ShowAddCoroutine()
        {
            
            
            _earnPressed = true;
            // Used only in log messages.
            var zoneName = (string.IsNullOrEmpty(_zoneID)) ? "the default ad placement zone" : _zoneID;
            _startTime = Time.time;

            // Polls once per _yieldTime and gives up once the elapsed time passes _timeout.
            while (!UnityAdsHelper.isInitialized)
            {
                if ((Time.time - _startTime) > _timeout)
                {
                    Debug.LogWarning("Unity Ads failed to initialize in a timely manner. Ad will not be shown on load.");

                    var errorWindow = ShowPanel(WarningDialogPanelPrefabPath) as UiWarningDialogPanel;
                    errorWindow.Init(new Dictionary<string, object>() {{"text", "ui-ads_not_available"}});;
                    _earnPressed = false;
                    yield break;
                }

                yield return new WaitForSeconds(_yieldTime);
            }

            // Restarts the clock so the readiness wait gets a full timeout of its own.
            _startTime = Time.time;

            while (!UnityAdsHelper.isReady(_zoneID))
            {
                if ((Time.time - _startTime) > _timeout)
                {
                    Debug.LogWarning(string.Format("The process of showing ads on load for {0} has timed out. Ad was not shown.", zoneName));

                    var errorWindow = ShowPanel(WarningDialogPanelPrefabPath) as UiWarningDialogPanel;
                    errorWindow.Init(new Dictionary<string, object>() {{"text", "ui-ads_not_available"}});
                    _earnPressed = false;
                    yield break;
                }

                yield return new WaitForSeconds(_yieldTime);
            }

            Debug.Log(string.Format("Ads for {0} are available and ready. Showing ad now...", zoneName));
            // An empty id is replaced with null, which the Advertisement calls treat as the
            // default zone. The field stays null on later runs, and zoneName and the readiness
            // check accept null the same way as empty.
            if (string.IsNullOrEmpty(_zoneID))
            {
                _zoneID = null;
            }

            if (!Advertisement.isReady(_zoneID))
            {
                Debug.LogWarning(string.Format("Unable to show ad. The ad placement zone ({0}) is not ready.", (_zoneID == null) ? "default" : _zoneID));
                var errorWindow = ShowPanel(WarningDialogPanelPrefabPath) as UiWarningDialogPanel;
                errorWindow.Init(new Dictionary<string, object>() {{"text", "ui-ads_not_available"}});;
                _earnPressed = false;
                yield break;
            }

            // The result callback is where the reward is decided, since Show itself returns
            // nothing.
            ShowOptions options = new ShowOptions();
            options.pause = !_disablePause;
            options.resultCallback = IngameShopViewHandleShowResult;

            // The outcome arrives later through the result callback, so the flag is cleared once
            // the show request is made rather than when the ad ends.
            Advertisement.Show(_zoneID, options);
            _earnPressed = false;
        }

        /// <summary>
        /// Only a finished ad rewards caps; a skipped or failed ad opens a warning with its own
        /// text key. The analytics event is logged after every result.
        /// </summary>
        void IngameShopViewHandleShowResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    // Reads the stored total, adds the reward, writes it back and sets the label
                    // directly to the new number.
                    int current = PlayerCaps.GetCaps();
                    current += MoneyToWatch;
                    PlayerCaps.WriteCaps(current);
                    CurrentBalance.text = current.ToString();

                    var save1 = PlayerPrefs.GetString("Save01");
                    break;
                case ShowResult.Skipped:

                    var skipWindow = ShowPanel(WarningDialogPanelPrefabPath) as UiWarningDialogPanel;
                    skipWindow.Init(new Dictionary<string, object>() {{"text", "ui-ad_was_skipped"}});
                    Debug.Log("The ad was skipped before reaching the end.");
                    break;
                case ShowResult.Failed:

                    var failedWindow = ShowPanel(WarningDialogPanelPrefabPath) as UiWarningDialogPanel;
                    failedWindow.Init(new Dictionary<string, object>() {{"text", "ui-ads_not_available"}});
                    Debug.LogError("The ad failed to be shown.");
                    break;
            }

            GameManager.Analytics.LogEvent("Watch video", "Watch video", "Watch video", 1);

        }

        /// <summary>
        /// Loads the prefab, creates it as a child of the first registered UIRoot and returns its
        /// UiMenuPanel component. Callers cast the result to the dialog type they expect.
        /// </summary>
        public static UiMenuPanel ShowPanel(string panelPath)
        {
            var prefab = Resources.Load<GameObject>(panelPath);
            var panel = NGUITools.AddChild(UIRoot.list[0].gameObject, prefab);
            return panel.GetComponent<UiMenuPanel>();
        }

        /// <summary>
        /// Stops the billing service started in Init before the base class hides the view.
        /// </summary>
        public override void Hide()
        {
            SoomlaStore.StopIabServiceInBg();
            base.Hide();
        }
    }
}
