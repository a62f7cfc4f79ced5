/*
 * Drives the main menu through clicks on the buttons the game builds, then checks the settings,
 * money, shop and store state those clicks leave behind. Each test starts a fresh main menu with
 * GameStart.ToMainMenu. Passing keepData: true starts another menu over the same saved data, which
 * is how the option and money tests prove that values persist. Settings and Money are looked up
 * through GameManager.Instance on every read, so after a restart they return the new game's
 * managers.
 */
using System.Collections.Generic;
using System.Linq;
using Controllers;
using Controllers.MainManagers.InApps;
using Models.GameSettings;
using Models;
using UI.MainMenuUi.MainMenuDialogs;
using UI.ShopUi;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // The main menu's options, shop, in-app purchases and rewarded video, through the objects the game creates.
    public class MainMenuTests
    {
        /// <summary>
        /// Invokes the onClick delegate directly, with the button as sender. A button with no
        /// handler throws on the null delegate, so wiring that was never made fails the test.
        /// </summary>
        private static void Click(GameObject button)
        {
            UIEventListener.Get(button).onClick(button);
        }

        /// <summary>
        /// Transform.Find returns null for a path that does not exist, so a renamed child makes
        /// .gameObject throw here instead of failing an assertion.
        /// </summary>
        private static GameObject Child(Component view, string path)
        {
            return view.transform.Find(path).gameObject;
        }

        /// <summary>
        /// This is a property rather than a cached field, so each read follows GameManager.Instance
        /// and still works after GameStart restarts the game.
        /// </summary>
        private static SettingsManager Settings
        {
            get { return GameManager.Instance.DataManager.ResourcesManager.SettingsManager; }
        }

        private static GameMoney Money
        {
            get { return GameManager.Instance.DataManager.ShopManager.GameMoney; }
        }

        [Fact]
        public void OptionsChangedAndSavedInTheDialogApplyOnTheNextStart()
        {
            var menu = GameStart.ToMainMenu();
            Click(menu.MenuButtonsPanel.OptionsButton);
            // Assert.Single fails if another dialog opened alongside options, and IsType checks
            // its concrete view class.
            var options = Assert.IsType<UiMainMenuOptionsDialogView>(Assert.Single(menu.OpenedDialogViews));
            Assert.False(menu.MenuButtonsPanel.IsShowing);
            // Runs one frame so the newly opened dialog gets its first update before it is
            // clicked.
            Engine.RunFrame();

            // One Language click moves the choice to Russian, as the checks after the restart
            // expect. Music toggles only the music mute, and sounds stay on.
            Click(Child(options, "Language"));
            Click(Child(options, "Music"));
            // Setting the scroll bar to 2/3 selects the graphics preset that the restart reads
            // back as High, with shadow quality 2.
            Child(options, "GraphicsSettings/ScrollBar").GetComponent<UIScrollBar>().value = 2f / 3f;
            Click(Child(options, "Save"));

            // This second start reuses the saved data, so everything asserted below must come from
            // what Save stored, not from the dialog's in-memory state.
            var next = GameStart.ToMainMenu(keepData: true);
            Assert.Equal("Russian", Localization.language);
            Assert.Equal("Flag_Russia", Child(next.MenuButtonsPanel.LanguageWidget, "Flag").GetComponent<UISprite>().spriteName);
            Assert.True(Settings.CurrentPreset.MuteMusic);
            Assert.False(Settings.CurrentPreset.MuteSounds);
            Assert.Equal(GraphicsPresets.High, Settings.CurrentPreset.GraphicsSettings.PresetType);
            Assert.Equal(2, Settings.CurrentPreset.GraphicsSettings.ShadowsQuality);
            // Exactly one AudioSource on the sound manager is playing, and the saved music mute
            // shows on it as zero volume.
            var music = GameManager.Instance.SoundManager.GetComponents<AudioSource>().Single(s => s.isPlaying);
            Assert.Equal(0f, music.volume);
        }

        [Fact]
        public void BackLeavesTheOptionsUnsavedAndTheLanguageCycleWrapsToEnglish()
        {
            var menu = GameStart.ToMainMenu();
            Click(menu.MenuButtonsPanel.OptionsButton);
            var options = menu.OpenedDialogViews.Single();
            // Music is toggled and the dialog is left with Back instead of Save, so the check
            // below shows that Back discards the change.
            Click(Child(options, "Music"));
            Click(Child(options, "Back"));

            Assert.Empty(menu.OpenedDialogViews);
            Assert.True(menu.MenuButtonsPanel.IsShowing);
            Assert.False(Settings.CurrentPreset.MuteMusic);

            // Nine clicks on the language widget end on English, so the language cycle wraps
            // around instead of stopping at its last entry.
            for (int i = 0; i < 9; i++)
            {
                Click(menu.MenuButtonsPanel.LanguageWidget.Root);
            }
            Assert.Equal("English", Settings.GetCurrentLanguage());
            // An unknown name written straight into the stored preference still yields English, so
            // GetCurrentLanguage falls back instead of returning the stored string.
            PlayerPrefs.SetString("settings_language", "Klingon");
            Assert.Equal("English", Settings.GetCurrentLanguage());
        }
    
        [Fact]
        public void TheShopBuysNothingWithoutEnoughMoneyAndShowsItsNotEnoughMoneyDialog()
        {
            var menu = GameStart.ToMainMenu();
            Click(menu.MenuButtonsPanel.ShopButton);
            var shop = Assert.IsType<UiShopView>(Assert.Single(menu.OpenedPanelViews));
            // The label reading 100 shows that the open shop view follows balance changes made
            // outside it.
            Money.WriteMoney(100, 100);
            Assert.Equal("100", shop.MoneyBalanceLabel.text);

            // The search includes inactive slots, because the colt's slot need not belong to the
            // category currently shown.
            var colt = shop.GetComponentsInChildren<ShopSlotView>(true).Single(slot => slot.SlotItem.Names[0] == "colt");
            Click(colt.gameObject);
            Click(Child(shop.GetComponentInChildren<UiShopSelectedItemView>(), "Buy"));

            // With 100 in the account, the colt purchase opens the not-enough-money dialog and
            // charges nothing, so the colt costs more than 100.
            Assert.IsType<UiInShopNotEnoughMoneyDialogView>(Assert.Single(menu.OpenedDialogViews));
            Assert.Equal(100, Money.GetMoneyAmount());
        }

        [Fact]
        public void AMainMenuPurchaseTakesNoMoneyWhileNoPlayerIsThereToReceiveIt()
        {
            var menu = GameStart.ToMainMenu();
            Click(menu.MenuButtonsPanel.ShopButton);
            var shop = Assert.IsType<UiShopView>(Assert.Single(menu.OpenedPanelViews));
            Money.WriteMoney(100, 100);

            // The knife is affordable, since the game-screen test below buys it for 20. Here, with
            // no level player to receive it, the balance stays at 100.
            var knife = shop.GetComponentsInChildren<ShopSlotView>(true).Single(slot => slot.SlotItem.Names[0] == "knife");
            Click(knife.gameObject);
            Click(Child(shop.GetComponentInChildren<UiShopSelectedItemView>(), "Buy"));

            Assert.Equal(100, Money.GetMoneyAmount());
            Assert.Equal("100", shop.MoneyBalanceLabel.text);
        }

        // A store that has a price for each product of the game (a test hands it to the game's store listener).
        private class Store : IStoreController
        {
            /// <summary>
            /// The shop reads prices from products. InitiatePurchase does nothing, so no purchase
            /// started through this store ever completes.
            /// </summary>
            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product)
            {
            }
        }

        [Fact]
        public void WithAStoreTheShopShowsItsInAppSlotsAndAPacksContentsForTheChosenAmount()
        {
            // ErrorLog collects errors logged while it is alive. The test expects none from
            // initializing the store or from building the shop.
            var log = new ErrorLog();
            try
            {
                var menu = GameStart.ToMainMenu();
                var inApps = GameManager.Instance.DataManager.ShopManager.InAppPurchasesController;
                // Hands the controller one product per MoneyItem, each priced 0.99 EUR, as a
                // finished store initialization would, with null for the extension provider.
                inApps.OnInitialized(new Store { products = new ProductCollection(inApps.MoneyItems.Select(item => new Product(
                    new ProductDefinition(item.InnerName, item.GooglePlayId, item.ProductType), new ProductMetadata("0.99", item.InnerName, "EUR", 0.99m)))) }, null);
                Click(menu.MenuButtonsPanel.ShopButton);
                var shop = Assert.IsType<UiShopView>(Assert.Single(menu.OpenedPanelViews));

                // Only active slots are searched here, and exactly one in-app slot must be active.
                // It shows the metadata's price string with its currency, and a localization key
                // as its name.
                var inApp = Assert.Single(shop.GetComponentsInChildren<ShopInappSlotView>());
                Assert.Equal("0.99 EUR", inApp.BuyButton.Label.text);
                Assert.Equal("SHOP-CAPS_PACK", inApp.NameLabel.text);

                Click(shop.PacksCategoryButton);
                var pack = shop.GetComponentsInChildren<ShopSlotView>().Single(slot => slot.SlotItem.Names[0] == "survival_pack");
                Click(pack.gameObject);
                var selected = shop.GetComponentInChildren<UiShopSelectedItemView>();
                // Choosing X5 multiplies each content line by five: per-pack counts of 3, 2 and 1
                // show as x15, x10 and x5.
                Click(Child(selected, "Amount/X5"));
                var contents = selected.GetComponentsInChildren<ShopPackContentItemView>();
                Assert.Equal(new[] { "x15", "x10", "x5" }, contents.Select(view => Child(view, "Amount").GetComponent<UILabel>().text));
                Assert.Empty(log.Errors);
            }
            finally
            {
                // m_StoreController is static and outlives this test. Clearing it in finally stops
                // later tests, which expect no ready store, from seeing this one.
                OihInAppController.m_StoreController = null;
                log.Dispose();
            }
        }

        [Fact]
        public void GameMoneyPaysOnlyWhatThePlayerHasAndKeepsTheRestInTheAccount()
        {
            GameStart.ToMainMenu();
            Money.WriteMoney(100, 100);

            // Paying 30 of 100 succeeds, leaving 70. A price of 71 against 70 and a negative price
            // are both refused without changing the balance.
            Assert.True(Money.PayPrice(30));
            Assert.False(Money.PayPrice(71));
            Assert.False(Money.PayPrice(-5));
            Assert.Equal(70, Money.GetMoneyAmount());

            // The 70 survives a restart over kept data, so PayPrice stores the new balance as it
            // pays.
            GameStart.ToMainMenu(keepData: true);
            Assert.Equal(70, Money.GetMoneyAmount());
        }

        [Fact]
        public void AnInAppPurchaseThroughTheStoreStandInIsNotPaidAndGrantsNothing()
        {
            var menu = GameStart.ToMainMenu();
            var inApps = GameManager.Instance.DataManager.ShopManager.InAppPurchasesController;
            Assert.Contains(inApps.MoneyItems, item => item.InnerName == "caps_pack");

            // With no store initialized, the request leads nowhere. After a frame the balance is
            // still the new game's 0, and no real purchase is recorded.
            inApps.BuyConsumableByProductId("caps_pack");
            Engine.RunFrame();

            Assert.False(inApps.IsStoreControllerReady());
            Assert.Equal(0, Money.GetMoneyAmount());
            Assert.Empty(GameManager.Instance.DataManager.NetworkPart.NetworkApi.User.RealInAppHistory);
            Click(menu.MenuButtonsPanel.ShopButton);
            // Without a ready store, the shop hides its money category button.
            Assert.False(((UiShopView)menu.OpenedPanelViews.Single()).MoneyCategoryButton.activeSelf);
        }

        [Fact]
        public void ARewardedVideoWithNoAdGivesNoReward()
        {
            var menu = GameStart.ToMainMenu();

            // Frames run until Time.time reaches 6 s. By then neither money nor a dialog from the
            // ad may have appeared.
            GameManager.Instance.DataManager.ShopManager.AdPlayer.PlayAd();
            while (Time.time < 6f)
            {
                Engine.RunFrame();
            }

            Assert.Equal(0, Money.GetMoneyAmount());
            Assert.Empty(menu.OpenedDialogViews);
        }

        [Fact]
        public void TheShopOpenedFromTheGameScreenBuysAnAffordableItemIntoThePlayersInbox()
        {
            // Unlike the menu tests above, ToStartIsland loads a level with a player, so the same
            // knife purchase from the game screen is charged: 100 becomes 80.
            var logic = GameStart.ToStartIsland();
            var screen = (UI.GameUi.GamePlayScreenView)DisplayManager.Instance.GetCurrentScreenView();
            Money.WriteMoney(100, 100);
            Click(screen.ActionButtons.ShopButton);
            var shop = Assert.Single(screen.OpenedPanelViews.OfType<UiShopView>());

            var knife = shop.GetComponentsInChildren<ShopSlotView>(true).Single(slot => slot.SlotItem.Names[0] == "knife");
            Click(knife.gameObject);
            Click(Child(shop.GetComponentInChildren<UiShopSelectedItemView>(), "Buy"));

            Assert.Equal(80, Money.GetMoneyAmount());
            Assert.Equal("80", shop.MoneyBalanceLabel.text);
            // The bought knife is delivered to the global player's inbox, not straight into the
            // inventory.
            Assert.Equal(1, logic.LevelManager.Player.GlobalPlayer.InboxController.GetInventory().GetAmountResourceByName("knife"));
            Assert.Empty(screen.OpenedDialogViews);
        }
    }
}
