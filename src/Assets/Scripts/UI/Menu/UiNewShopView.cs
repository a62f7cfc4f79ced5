/*
 * Builds a shop window out of slide screens, one per category. Each screen is filled with slots,
 * and a dictionary links each category button to its screen so that a click shows only that
 * screen. Money packs come from the in-app controller, but only when its store is ready. Item
 * categories are built only when the active scene's build index is above 1; otherwise every
 * category button is hidden. Buying checks the balance and inventory space, takes the price, adds
 * the items, saves and reports the purchase. Buy-and-use skips the space check and uses one item
 * at once. Closing re-enables the main camera, drops the money callback and destroys the window.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Shop;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.ShopUi;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.UI.Menu
{
    public class UiNewShopView : UIView
    {
        public UILabel MoneyBalanceLabel;
        public GameObject WatchAdButton;
        public GameObject CloseWindowButton;

        public GameObject CategoriesRoot;
        public GameObject SlideScreensPrefab;
        public UIScrollView ScrollView;

        public GameObject MoneyCategoryButton;
        public GameObject MainCategoryButton;
        public GameObject BlueprintsCategoryButton;
        public GameObject ConstructionCategoryButton;
        public GameObject HouseDecorCategoryButton;
        
        /// <summary>
        /// Maps each category button to its slide screen. A key exists only for a category whose
        /// screen was actually built.
        /// </summary>
        Dictionary<GameObject, UiSlideScreenView> _linkToScreens = new Dictionary <GameObject, UiSlideScreenView>();
        
        public override void Init(GameManager gameManager)
        {
            base.Init(gameManager);
            GameManager.ShopManager.InAppController.InitializeCurrencyDepensiveData();
            MoneyBalanceLabel.text = GameManager.GameMoney.GetMoneyAmount().ToString();
            // Plain assignment replaces any handler already on OnMoneyChanged. CloseWindow removes
            // this one with -=.
            GameManager.GameMoney.OnMoneyChanged = RefreshMoneyAmount;

            InitInappSlots();

            if (SceneManager.GetActiveScene().buildIndex > 1)
            {
                InitItemsCategories();
            }
            else
            {
                TurnOffCategoriesButtons();
            }
            
            // Opens on the money screen and hides the rest. If the store was not ready, no money
            // key exists, and every screen is hidden.
            OnCategoryButtonClicked(MoneyCategoryButton);

            UIEventListener.Get(WatchAdButton).onClick += WatchAdClicked;
            UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;

            // The main camera stays off while the shop is open. CloseWindow turns it back on.
            GameManager.CurrentMainCamera.enabled = false;
        }

        private void InitInappSlots()
        {
            if (GameManager.ShopManager.InAppController.IsStoreControllerReady())
            {
                UiSlideScreenView slideScreen = CreateAndInitializeSlideScreenView();

                var moneyItems = GameManager.ShopManager.InAppController.MoneyItems;

                // Money slots are created under the first UIRoot in UIRoot.list rather than under
                // the slide screen, and are then handed to AddSlot.
                UIRoot root = UIRoot.list[0];

                for (int i = 0; i < moneyItems.Count; i++)
                {
                    GameObject slotGo = GameResourcesManager.AddChildFromReference(root.gameObject, "ShopInappSlot");
                    slotGo.name = "slot_" + i;
                    ShopIapSlotController iapSlotController = slotGo.GetComponent<ShopIapSlotController>();
                    iapSlotController.Init(GameManager, moneyItems[i]);
                    slideScreen.AddSlot(iapSlotController.gameObject);
                }

                // Runs after every slot has been added, so the page selector sees the full set.
                slideScreen.InitPageSelector();
                _linkToScreens[MoneyCategoryButton] = slideScreen;

                // The money button gets a click listener only when its screen exists.
                UIEventListener.Get(MoneyCategoryButton).onClick += OnCategoryButtonClicked;
            }
            else
            {
                // Without a ready store there are no money packs to show, so the button is hidden.
                MoneyCategoryButton.SetActive(false);
            }
        }

        private void TurnOffCategoriesButtons()
        {
            MainCategoryButton.SetActive(false);
            BlueprintsCategoryButton.SetActive(false);
            ConstructionCategoryButton.SetActive(false);
            HouseDecorCategoryButton.SetActive(false);
            MoneyCategoryButton.SetActive(false);
        }

        private void OnCategoryButtonClicked(GameObject buttonGo)
        {
            foreach (var categoryScreens in _linkToScreens)
            {
                if (categoryScreens.Key == buttonGo)
                {
                    categoryScreens.Value.gameObject.SetActive(true);
                }
                else
                {
                    categoryScreens.Value.gameObject.SetActive(false);
                }
            }
        }

        private void InitItemsCategories()
        {
            InitCategorySlots("main_items", MainCategoryButton);
            InitCategorySlots("blueprint_items", BlueprintsCategoryButton);
            InitCategorySlots("construction_items", ConstructionCategoryButton);
            InitCategorySlots("house_decor_items", HouseDecorCategoryButton);
        }

        private void InitCategorySlots(string itemsListName, GameObject categoryButton)
        {
            UiSlideScreenView slideScreen = CreateAndInitializeSlideScreenView();

            // Items is keyed by list name. Each entry is an item name, which is resolved through
            // ItemBasePool below.
            var iapsList = GameManager.ShopManager.InAppController.ShopData.Items[itemsListName];

            foreach (var itemName in iapsList)
            {
                var item = FactoryManager.ItemBasePool.GetItem(itemName);

                GameObject slotGo = GameResourcesManager.AddChildFromReference(slideScreen.gameObject, "ShopSlot");
                ShopSlotController slotController = slotGo.GetComponent<ShopSlotController>();
                slotController.Init(item, GameManager);
                slotController.OnSlotBuyClicked += OnBuyItemClicked;
                slotController.OnSlotBuyAndUseClicked += OnBuyAndUseItemClicked;
                // Gives each slot the shared ScrollView, so dragging on a slot scrolls the view.
                slotGo.GetComponent<UIDragScrollView>().scrollView = ScrollView;
                slideScreen.AddSlot(slotGo);
            }

            slideScreen.InitPageSelector();
            _linkToScreens[categoryButton] = slideScreen;

            UIEventListener.Get(categoryButton).onClick += OnCategoryButtonClicked;
        }

        private void OnBuyItemClicked(ShopSlotController activeSlot)
        {
            bool isEnoughMoney = IsEnoughMoneyToBuyItem(activeSlot.SlotItem);
            // Returns null when the inventory lacks room; then the purchase is skipped and no
            // money is taken.
            var itemsDict = GetFittingToInventoryItemsDict(activeSlot.SlotItem);
            if (isEnoughMoney && itemsDict != null)
            {
                // The price is taken before the items are added, and the game is saved only after
                // the inventory panel has refreshed.
                PayPriceForItem(activeSlot.SlotItem);
                var player = GameManager.LevelManager.Player;

                foreach (var itemAndAmount in itemsDict)
                {
                    AddItemToPlayerInventory(itemAndAmount.Key,itemAndAmount.Value);
                }
                
                player.Interface.InventoryPanel.Refresh();
                GameManager.DataManager.SaveLoadManager.SaveGame();

                // The item's first name serves as its identifier for both the purchase record and
                // the analytics event.
                GameManager.NetworkService.WriteItemsPurchases(activeSlot.SlotItem.Names[0]);
                GameManager.DataManager.Analytics.LogEvent("Buy", activeSlot.SlotItem.Names[0], activeSlot.SlotItem.Names[0], 1);
            }
        }

        private void OnBuyAndUseItemClicked(ShopSlotController activeSlot)
        {
            bool isEnoughMoney = IsEnoughMoneyToBuyItem(activeSlot.SlotItem);

            if (isEnoughMoney)
            {
                PayPriceForItem(activeSlot.SlotItem);

                var player = GameManager.LevelManager.Player;
                // No inventory space check is made here. One unit of the bought item is wrapped
                // and used straight away.
                player.UseItem(ItemHolderFactory.CreateItemHolder(activeSlot.SlotItem,1));

                GameManager.DataManager.SaveLoadManager.SaveGame();
                GameManager.NetworkService.WriteItemsPurchases(activeSlot.SlotItem.Names[0]);
                GameManager.DataManager.Analytics.LogEvent("BuyAndUse", activeSlot.SlotItem.Names[0], activeSlot.SlotItem.Names[0], 1);
            }
        }

        private void PayPriceForItem(ItemBase item)
        {
            int moneyBalance = GameManager.GameMoney.GetMoneyAmount();
            int itemPrice = item.ShopPrice.Value;

            // Repeats the check from IsEnoughMoneyToBuyItem, so a negative or too-high price
            // leaves the balance untouched. With balance 100 and price 30, WriteMoney gets 70 and
            // -30.
            if (itemPrice <= moneyBalance && itemPrice >= 0)
            {
                moneyBalance -= itemPrice;
                GameManager.GameMoney.WriteMoney(moneyBalance, -itemPrice);
            }
        }

        private bool IsEnoughMoneyToBuyItem(ItemBase itemToBuy)
        {
            int moneyBalance = GameManager.GameMoney.GetMoneyAmount();

            // True when the price lies between 0 and the balance inclusive. With balance 50, a
            // price of 50 passes and a price of 51 fails.
            return (itemToBuy.ShopPrice.Value <= moneyBalance && !(itemToBuy.ShopPrice.Value < 0));
        }

        /// <summary>
        /// Expands a purchase into items and amounts. A package yields each of its named items with
        /// the listed amount. A stackable item yields one full slot, and any other item yields 1.
        /// Returns null when IsEnoughPlaceForItems rejects the whole set.
        /// </summary>
        private Dictionary<ItemBase, int> GetFittingToInventoryItemsDict(ItemBase item)
        {
            var player = GameManager.LevelManager.Player;
            var itemsToAddDict = new Dictionary<ItemBase, int>();
            ItemShopPackageOfItems packageOfItems = item as ItemShopPackageOfItems;

            if (packageOfItems != null)
            {
                foreach (var packageItemNamesAndAmounts in packageOfItems.ItemsInPackage)
                {
                    itemsToAddDict[FactoryManager.ItemBasePool.GetItem(packageItemNamesAndAmounts.Key)] = packageItemNamesAndAmounts.Value;
                }
            }
            else if (item.IsStackable)
            {
                // A stackable item with MaxInSlot 20 gives the buyer 20 units in one purchase.
                itemsToAddDict[item] = item.MaxInSlot;
            }
            else
            {
                itemsToAddDict[item] = 1;
            }

            if (player.Inventory.IsEnoughPlaceForItems(itemsToAddDict))
                return itemsToAddDict;
            else
                return null;
        }

        private void AddItemToPlayerInventory(ItemBase item, int amount)
        {
            ItemHolder itemHolder =  ItemHolderFactory.CreateItemHolder(item, amount);
            PlayerViewController playerController = GameManager.LevelManager.Player;

            // When Add fails, the holder is dropped into the world through the inventory panel's
            // DropPlace, so the bought item is not lost.
            if (!playerController.Inventory.Add(itemHolder))
            {
                playerController.Interface.InventoryPanel.DropPlace.CreateWorldObject(itemHolder);
            }
        }

        private UiSlideScreenView CreateAndInitializeSlideScreenView()
        {
            // Each screen is created under CategoriesRoot, with local position and scale reset, so
            // every screen sits at the same spot. Only the one active screen is seen at a time.
            UiSlideScreenView slideScreen = Instantiate(SlideScreensPrefab, CategoriesRoot.transform).GetComponent<UiSlideScreenView>();
            slideScreen.transform.localPosition = Vector3.zero;
            slideScreen.transform.localScale = Vector3.one;
            slideScreen.Initialize(GameManager);
            return slideScreen;
        }

        private void RefreshMoneyAmount(int money)
        {
            MoneyBalanceLabel.text = money.ToString();
        }

        private void WatchAdClicked(GameObject go)
        {
            GameManager.AdPlayer.PlayAd();
        }

        private void CloseWindow(GameObject go)
        {
            // Stops the ad player before the window closes.
            GameManager.AdPlayer.Deactivate();
            GameManager.CurrentMainCamera.enabled = true;
            // Detaches the handler so money changes no longer reach this destroyed window's label.
            GameManager.GameMoney.OnMoneyChanged -= RefreshMoneyAmount;
            Destroy(gameObject);
        }
    }
}
