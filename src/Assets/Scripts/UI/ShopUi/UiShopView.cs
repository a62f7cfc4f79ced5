/*
 * Runs the main shop panel. On initialization it builds the selected-item widget, a slide screen
 * of real-money offers when the store controller is ready, and one slide screen for each of five
 * item categories. It then shows the money category, binds the balance label to OnMoneyChanged and
 * turns off the main camera. _linkToScreens maps each category button to its screen, and a click
 * shows that screen and hides the rest. Picking a slot opens the detail widget, whose buy request
 * goes to ItemsShop.TryToBuyItem; a failed purchase opens a dialog that can lead back to the money
 * tab.
 */
using System.Collections.Generic;
using Controllers;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.ShopUi
{
    using Controllers.MainManagers;
    using Models.Items;
    using Models.ShopModels;

    public class UiShopView : UiBasePanelView
    {
        public UILabel MoneyBalanceLabel;
        public GameObject CloseWindowButton;
        public GameObject InboxButton;

        private UiShopSelectedItemView _selectedItemView;

        /// <summary>
        /// Maps each category button to the screen it reveals. Only buttons whose screen was built
        /// are added, so the money button is absent when the store was not ready.
        /// </summary>
        Dictionary<GameObject, UiSlideScreenView> _linkToScreens = new Dictionary<GameObject, UiSlideScreenView>();

        public GameObject CategoriesRoot;
        public GameObject MoneyCategoryButton;
        public GameObject PacksCategoryButton;
        public GameObject ConstructionCategoryButton;
        public GameObject FurnitureCategoryButton;
        public GameObject WeaponsAndToolsCategoryButton;
        public GameObject TechCategoryButton;

        public Color SelectedCategoryColor;
        public Color NotSelectedCategoryColor;

        private ShopManager _shopManager;

        protected override void OnInitialize()
        {
            _shopManager = GameManager.Instance.DataManager.ShopManager;

            InstantiateSelectedItemWidget();
            CreateInappSlots();
            CreateItemsCategories();
            // This runs after every screen exists. If the money button is not in the map, the call
            // hides all category screens.
            OnCategoryButtonClicked(MoneyCategoryButton.gameObject);

            // The label is filled once here because the subscription below reports only later
            // changes.
            RefreshMoneyAmount(_shopManager.GameMoney.GetMoneyAmount());

            _shopManager.GameMoney.OnMoneyChanged += RefreshMoneyAmount;

            UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
            UIEventListener.Get(InboxButton).onClick += OpenInboxClicked;

            GameManager.DisplayManager.DisableMainCamera();
        }

        void InstantiateSelectedItemWidget()
        {
            GameObject itemWindowGo = AssetResourcesManager.InstantiateFromReference("SelectedShopItemPanel", Root, true);

            _selectedItemView = itemWindowGo.GetComponent<UiShopSelectedItemView>();
            _selectedItemView.Initialize();
            _selectedItemView.OnBuyClickedAction += OnBuyItemClicked;
            // The widget starts hidden; its own SetItem shows it when a slot is chosen.
            _selectedItemView.Disable(false);
        }

        private void CreateInappSlots()
        {
            if (_shopManager.InAppPurchasesController.IsStoreControllerReady())
            {
                UiSlideScreenView abilitiesListScreenView = CreateAndInitializeSlideScreenView();
                int totalItems = ModelsManager.ModelsData.ShopData.MoneyItems.Count;
                for (int i = 0; i < totalItems; i++)
                {
                    CreateInAppSlotView(i, abilitiesListScreenView);
                }
                abilitiesListScreenView.InitPageSelector();

                _linkToScreens[MoneyCategoryButton.gameObject] = abilitiesListScreenView;
                UIEventListener.Get(MoneyCategoryButton.gameObject).onClick += OnCategoryButtonClicked;
            }
            else
            {
                MoneyCategoryButton.gameObject.SetActive(false);
            }
        }

        private void CreateInAppSlotView(int itemIndex, UiSlideScreenView rootScreenView)
        {
            List<ShopItemMoneyModel> moneyItems = ModelsManager.ModelsData.ShopData.MoneyItems;
            // The slot is created under the first UIRoot rather than under the screen, and is
            // handed to the screen through AddSlot.
            GameObject slot = AssetResourcesManager.AddChildFromReference(UIRoot.list[0].gameObject, "ShopInappSlot");

            // Names follow the list position; for example, the third money item is named slot_2.
            slot.gameObject.name = "slot_" + itemIndex;

            var slotview = slot.GetComponent<ShopInappSlotView>();

            slotview.Initialize(moneyItems[itemIndex]);

            rootScreenView.AddSlot(slotview.gameObject);
        }

        void CreateItemsCategories()
        {
            CreateItemCategorySlots("pack_items", PacksCategoryButton);
            CreateItemCategorySlots("construction_items", ConstructionCategoryButton);
            CreateItemCategorySlots("furniture_items", FurnitureCategoryButton);
            CreateItemCategorySlots("weapons_and_tools_items", WeaponsAndToolsCategoryButton);
            CreateItemCategorySlots("tech_items", TechCategoryButton);
        }

        void CreateItemCategorySlots(string itemsListName, GameObject categoryButton)
        {
            UiSlideScreenView abilitiesListScreenView = CreateAndInitializeSlideScreenView();
            // Item names are looked up in ShopData.Items by the category key, and slots are
            // created in list order.
            List<string> itemsList = ModelsManager.ModelsData.ShopData.Items[itemsListName];
            foreach (string itemName in itemsList)
            {
                CreateShopItemSlot(itemName, abilitiesListScreenView);
            }
            abilitiesListScreenView.InitPageSelector();

            _linkToScreens[categoryButton] = abilitiesListScreenView;
            UIEventListener.Get(categoryButton).onClick += OnCategoryButtonClicked;
        }

        void CreateShopItemSlot(string itemName, UiSlideScreenView rootScreenView)
        {
            ItemBase itemBase = Models.FactoryManager.ItemBasePool.GetItem(itemName);
            GameObject slotGo = AssetResourcesManager.AddChildFromReference(rootScreenView.gameObject, "ShopSlot");

            ShopSlotView slotView = slotGo.GetComponent<ShopSlotView>();
            slotView.Init(itemBase, GameManager);
            // A slot click only selects the item; buying is left to the detail widget.
            slotView.OnSlotBuyClicked += OnSelectItemSlot;

            rootScreenView.AddSlot(slotGo);
        }

        private UiSlideScreenView CreateAndInitializeSlideScreenView()
        {
            GameObject screenViewGo = AssetResourcesManager.InstantiateFromReference("SlideScreenView", CategoriesRoot, true);
            var screenView = screenViewGo.GetComponent<UiSlideScreenView>();
            screenView.Initialize(GameManager);

            return screenView;
        }


        private void RefreshMoneyAmount(int newAmount)
        {
            MoneyBalanceLabel.text = newAmount.ToString();
        }

        

        /// <summary>
        /// Buttons are compared by GameObject reference. A button that is not in the map leaves
        /// every screen hidden and every mapped button unselected.
        /// </summary>
        void OnCategoryButtonClicked(GameObject buttonGo)
        {
            foreach (var link in _linkToScreens)
            {
                if (link.Key == buttonGo)
                {
                    link.Value.gameObject.SetActive(true);
                    link.Key.GetComponent<ButtonController>().SetBackgroundSpriteColor(SelectedCategoryColor);
                }
                else
                {
                    link.Value.gameObject.SetActive(false);
                    link.Key.GetComponent<ButtonController>().SetBackgroundSpriteColor(NotSelectedCategoryColor);
                }
            }
        }

        void OnSelectItemSlot(ShopSlotView activeSlot)
        {
            _selectedItemView.SetItem(activeSlot.SlotItem);
        }

        void OnBuyItemClicked(ItemBase itemToBuy, int amount)
        {
            bool isBought = _shopManager.ItemsShop.TryToBuyItem(itemToBuy, amount);
            if (!isBought)
            {
                // A failed purchase opens the dialog by name. The shop view is handed to the
                // dialog only when the returned view is a UiInShopNotEnoughMoneyDialogView.
                var dialog = GameManager.DisplayManager.ShowDialogView("InShopNotEnoughMoneyDialog", null);
                var notEnoughVindow = dialog as UiInShopNotEnoughMoneyDialogView;
                if (notEnoughVindow != null)
                {
                    notEnoughVindow.SetShopView(this);
                }
                
            }
            else
            {
                _selectedItemView.OnItemBought();
            }
        }

        public void ShowMoneyTab()
        {
            // Closes the detail widget if it is open, then selects the money category the same way
            // a click on its button would.
            _selectedItemView.ForceClose();
            OnCategoryButtonClicked(MoneyCategoryButton.gameObject);
        }

        void OpenInboxClicked(GameObject go)
        {
            // The shop closes first, restoring the camera and dropping the money subscription,
            // before the inventory opens through the player's input binder.
            CloseWindow(null);
            GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player.InputController.InputPlayerBinder.InventoryButtonClicked(go);
        }

        void CloseWindow(GameObject go)
        {
            // Undoes what OnInitialize set up: the main camera comes back and the balance label
            // stops following money changes. The ad player is also told to stop.
            GameManager.DisplayManager.EnableMainCamera();
            _shopManager.AdPlayer.StopAd();

            _shopManager.GameMoney.OnMoneyChanged -= RefreshMoneyAmount;

            Close();
        }
    }
}
