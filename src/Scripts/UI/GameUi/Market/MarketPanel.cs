/*
 * Lists market items in a scrollable grid with buy and sell tabs. SetMarketItems builds one item
 * view per item the player's level unlocks, then shows the buy tab. The tab buttons switch which
 * views are active. Refresh updates the price of each view, and OnDestroy removes the tab handlers
 * added in OnInitialize.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Models.MarketItems;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Market
{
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
		/// Maps each shown market item to its view; items locked by player level get no entry.
		/// </summary>
		private Dictionary<MarketItem, MarketItemController> _itemsGo = new Dictionary<MarketItem, MarketItemController>();

		protected override void OnInitialize()
		{
			UIEventListener.Get(BuyCategoryButton).onClick += OnBuyCategoryClicked;
			UIEventListener.Get(SellCategoryButton).onClick += OnSellCategoryClicked;
		}

		public void SetMarketItems(MarketController controller, Dictionary<string, MarketItem> marketItems)
		{
			_marketController = controller;
			InitializeItems(marketItems);
			// The panel opens on the buy tab, ToPlayer.
			SelectType(MarketItemType.ToPlayer);
		}

		public void Refresh()
		{
			foreach (var item in _itemsGo)
			{
				item.Value.Refresh();
			}
		}

		private void InitializeItems(Dictionary<string, MarketItem> marketItems)
		{
			var playerLevel = GameManager.Instance.DataManager.MainGameLogic.LevelManager.PlayerSkillsController.PlayerLevel;
			foreach (var item in marketItems)
			{
				// An item needing level 5 is skipped for a level 4 player, so it gets no view.
				if (item.Value.ItemTemplate.PlayerLevelToUnlock > playerLevel)
				{
					continue;
				}

				var itemGo = AssetResourcesManager.AddChildFromReference(MainGrid.gameObject, "MarketItemView");
				_itemsGo[item.Value] = itemGo.GetComponent<MarketItemController>();

				_itemsGo[item.Value].Init(item.Value, _marketController);
				// Linking the drag script to the scroll view lets a drag that starts on an item
				// scroll the list.
				itemGo.GetComponent<UIDragScrollView>().scrollView = ScrollView;
			}
		}

		private void SelectType(MarketItemType type)
		{
			if (type == MarketItemType.ToPlayer)
			{
				// The selected tab gets button_flat_1 and the other tab gets button_flat_2.
				BuyCategoryBackground.spriteName = "button_flat_1";
				SellCategoryBackground.spriteName = "button_flat_2";
			}
			else
			{
				SellCategoryBackground.spriteName = "button_flat_1";
				BuyCategoryBackground.spriteName = "button_flat_2";
			}

			foreach (var item in _itemsGo)
			{
				// Views whose item type differs from the tab are hidden, not destroyed, so
				// switching tabs does not rebuild them.
				item.Value.gameObject.SetActive(item.Key.Type == type);
			}

			// The grid is laid out again after visibility changes, and the scroll view goes back
			// to its start.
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
			UIEventListener.Get(BuyCategoryButton).onClick -= OnBuyCategoryClicked;
			UIEventListener.Get(SellCategoryButton).onClick -= OnSellCategoryClicked;
		}
	}
}
