/*
 * One entry in a market list. Init looks up the item's base data by template name to set its icon,
 * localized title and price, and clicking the entry passes the item to the market controller.
 * Refresh rewrites only the price label from the item's current price.
 */
using Controllers.World;
using Models.MarketItems;
using Models.Items;
using UnityEngine;
using UI.UiHelpScripts;

namespace UI.GameUi.Market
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
			_itemBase = Models.FactoryManager.ItemBasePool.GetItem(_item.ItemTemplate.Name);
			GameHelper.SetSprite(Icon, _itemBase.BaseProperties.Icon);
			Title.text = Localization.Get(_itemBase.BaseProperties.LocalizedName);
			Price.text = _item.GetPrice().ToString();
			UIEventListener.Get(gameObject).onClick += Clicked;
		}

		public void Refresh()
		{
			Price.text = _item.GetPrice().ToString();
		}
		
		void Clicked(GameObject go)
		{
			_marketController.OnItemClicked(_item);
		}
	}
}
