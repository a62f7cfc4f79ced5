/*
 * Builds one market listing view under a grid for each item the player's level has unlocked, and
 * switches between buy (ToPlayer) and sell (FromPlayer) listings. SetMarketItems stores the
 * controller, creates the views and then opens the buy category. The category buttons wired in
 * OnInitialize call SelectType, which swaps the tab backgrounds, shows only the views whose item
 * type matches, and lays the grid out again. _itemsGo links each model item to its view and is
 * shared by Refresh and SelectType. The controller must be stored before the views are created,
 * because each view's Init receives it.
 */
using System;
using System.Collections.Generic;
using Controllers;
using Controllers.World;
using Models.MarketItems;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.Market
{
    /// <summary>
    /// Class that controls view of current <see cref="Market"/> object.
    /// Displays available marketplaces.
    /// </summary>
    public class MarketPanel : UiBasePanelView
    {
        public GameObject BuyCategoryButton;
        public UISprite BuyCategoryBackground;
        public GameObject SellCategoryButton;
        public UISprite SellCategoryBackground;

        public UIGrid MainGrid;
        public UIScrollView ScrollView;

        private MarketController _marketController;
        /// <summary>
        /// Keyed by the item object itself. Items locked by player level never get an entry, so
        /// Refresh and SelectType never see them.
        /// </summary>
        private readonly Dictionary<MarketItem, MarketItemController> _itemsGo = new Dictionary<MarketItem, MarketItemController>();

        protected override void OnInitialize()
        {
            UIEventListener.Get(BuyCategoryButton).onClick += OnBuyCategoryClicked;
            UIEventListener.Get(SellCategoryButton).onClick += OnSellCategoryClicked;
        }

        /// <summary>
        /// Shows GameController marketplaces.
        /// </summary>
        /// <param name="controller">current <see cref="MarketController"/></param>
        /// <param name="marketItems">all avaliable <see cref="Market"/> items</param>
        public void SetMarketItems(MarketController controller, Dictionary<string, MarketItem> marketItems)
        {
            _marketController = controller;
            // Runs after _marketController is assigned, because InitializeItems passes that
            // controller to every view it creates.
            InitializeItems(marketItems);

            // The panel opens on the buy category, so ToPlayer items are visible and FromPlayer
            // items are hidden.
            SelectType(MarketItemType.ToPlayer);
        }

        /// <summary>
        /// Refreshes all marketplace items.
        /// </summary>
        public void Refresh()
        {
            foreach (var pair in _itemsGo)
            {
                pair.Value.Refresh();
            }
        }

        /// <summary>
        /// Initializes marketplace view 
        /// </summary>
        /// <param name="marketItems">all avaliable <see cref="Market"/> items</param>
        private void InitializeItems(Dictionary<string, MarketItem> marketItems)
        {
            //Getting player level to determine items avaliability
            var playerLevel = Controllers.GameManager.Instance.DataManager.MainGameLogic.GlobalWorldController.PlayerController.PlayerSkillsController.PlayerLevel;
            // For example, with player level 4 an item whose PlayerLevelToUnlock is 5 is skipped,
            // while one needing level 4 is listed.
            foreach (var item in marketItems)
            {
                var marketItem = item.Value;

                //Wont initialize listing if its unavaliable
                if (marketItem.ItemTemplate.PlayerLevelToUnlock > playerLevel)
                {
                    continue;
                }

                // Instantiates the "MarketItemView" reference as a child of MainGrid, so the grid
                // lays it out.
                var itemGo = AssetResourcesManager.AddChildFromReference(MainGrid.gameObject, "MarketItemView");
                _itemsGo[marketItem] = itemGo.GetComponent<MarketItemController>();
                _itemsGo[marketItem].Init(marketItem, _marketController);

                // Lets drags that start on a listing scroll the panel's list.
                itemGo.GetComponent<UIDragScrollView>().scrollView = ScrollView;
            }
        }

        /// <summary>
        /// Selects marketplace <see cref="type"/> to show on the screen.
        /// </summary>
        /// <param name="type">Marketplace type that should be displayed</param>
        private void SelectType(MarketItemType type)
        {
            if (type == MarketItemType.ToPlayer)
            {
                // The selected category's background gets "button_flat_1" and the other category's
                // gets "button_flat_2"; the else branch mirrors this.
                BuyCategoryBackground.spriteName = "button_flat_1";
                SellCategoryBackground.spriteName = "button_flat_2";
            }
            else
            {
                SellCategoryBackground.spriteName = "button_flat_1";
                BuyCategoryBackground.spriteName = "button_flat_2";
            }

            foreach (var pair in _itemsGo)
            {
                // A view stays active only when its item's Type equals the selected type.
                pair.Value.gameObject.SetActive(pair.Key.Type == type);
            }
            // Lays the grid out again after visibility changes, then scrolls the list back to its
            // start.
            MainGrid.Reposition();
            ScrollView.ResetPosition();
        }

        private void OnBuyCategoryClicked(GameObject go)
        {
            SelectType(MarketItemType.ToPlayer);
        }

        private void OnSellCategoryClicked(GameObject go)
        {
            SelectType(MarketItemType.FromPlayer);
        }

        private void OnDestroy()
        {
            // Removes the same handlers that OnInitialize added.
            UIEventListener.Get(BuyCategoryButton).onClick -= OnBuyCategoryClicked;
            UIEventListener.Get(SellCategoryButton).onClick -= OnSellCategoryClicked;
        }
    }
}
