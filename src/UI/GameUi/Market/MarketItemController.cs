/*
 * One market entry. Init fills the icon, the localized title and the price from the item and
 * registers a click that forwards the item to the market controller. Refresh redraws only the
 * price.
 */
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Models;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.MarketItems;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Market
{
	public class MarketItemController : MonoBehaviour
	{
		public UISprite Icon;
		public UILabel Title;
		public UILabel Price;
		private MarketItem _item;
		private ItemBase _itemBase;

		private MarketController _marketController;

		public void Init(MarketItem item, MarketController marketController)
		{
			_marketController = marketController;
			_item = item;
			_itemBase = ItemBasePool.GetItem(_item.ItemTemplate.Name);

			Icon.spriteName = _itemBase.BaseProperties.Icon;
			Title.text = Localization.Get(_itemBase.BaseProperties.LocalizedName);
			// The price is computed by GetPrice on each call, so Refresh shows the current value.
			Price.text = _item.GetPrice().ToString();

			UIEventListener.Get(gameObject).onClick += Clicked;
		}

		public void Refresh()
		{
			Price.text = _item.GetPrice().ToString();
		}

		private void Clicked(GameObject go)
		{
			_marketController.OnItemClicked(_item);
		}
	}
}
