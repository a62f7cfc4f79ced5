/*
 * Defines the in-app catalogue for the Soomla store: six single-use goods bought with real money
 * through the platform market, with no currencies, currency packs or categories. Each good's item
 * id is also its market product id, so these constants must match the products set up on the
 * market.
 */
using Soomla;
using Soomla.Store;
using UnityEngine;

namespace Assets.Scripts.Models
{
	public class OceanIsHomeAssets : IStoreAssets
	{
		public const string BUY_1500_DOLLARS_ID = "buy_1";
		public const string BUY_3000_DOLLARS_ID = "buy_2";
		public const string BUY_7000_DOLLARS_ID = "buy_3";
		public const string BUY_12000_DOLLARS_ID = "buy_4";
		public const string BUY_18000_DOLLARS_ID = "buy_5";
		public const string BUY_100000_DOLLARS_ID = "buy_6";

		/// <summary>
		/// Single-use goods can be bought any number of times; the second argument of
		/// PurchaseWithMarket is the listed price.
		/// </summary>
		public static VirtualGood BUY_1500_SUVG = new SingleUseVG(
			"+1500", // name
			"+1500 dollars", // description
			BUY_1500_DOLLARS_ID, // item id
			new PurchaseWithMarket(BUY_1500_DOLLARS_ID, 0.99)
		);

		public static VirtualGood BUY_3000_SUVG = new SingleUseVG(
			"+3000",
			"+3000 dollars",
			BUY_3000_DOLLARS_ID,
			new PurchaseWithMarket(BUY_3000_DOLLARS_ID, 1.5)
		);
		public static VirtualGood BUY_7000_SUVG = new SingleUseVG(
			"+7000",
			"+7000 \n dollars",
			BUY_7000_DOLLARS_ID,
			new PurchaseWithMarket(BUY_7000_DOLLARS_ID, 3)
		);
		public static VirtualGood BUY_12000_SUVG = new SingleUseVG(
			"+12000",
			"+12000 dollars",
			BUY_12000_DOLLARS_ID,
			new PurchaseWithMarket(BUY_12000_DOLLARS_ID, 4.5)
		);
		public static VirtualGood BUY_18000_SUVG = new SingleUseVG(
			"+18000",
			"+18000 dollars",
			BUY_18000_DOLLARS_ID,
			new PurchaseWithMarket(BUY_18000_DOLLARS_ID, 6)
		);
		public static VirtualGood BUY_100000_SUVG = new SingleUseVG(
			"+100000",
			"+100000 dollars",
			BUY_100000_DOLLARS_ID,
			new PurchaseWithMarket(BUY_100000_DOLLARS_ID, 30)
		);

		/**
         * see parent.
         */
		public int GetVersion()
		{
			// Soomla compares this number with the one saved on the device to decide whether to
			// reload the asset definitions, so raise it after changing any good.
			return 8;
		}

		/**
         * see parent.
         */
		public VirtualCurrency[] GetCurrencies()
		{
			// Empty because goods here are paid through the market, not with a virtual currency.
			return new VirtualCurrency[] { };
		}

		/**
         * see parent.
         */
		public VirtualGood[] GetGoods()
		{
			// Goods declared above but left out of this array are not registered with the store.
			return new VirtualGood[] {
				BUY_1500_SUVG, BUY_3000_SUVG, BUY_7000_SUVG, BUY_12000_SUVG, BUY_18000_SUVG, BUY_100000_SUVG
			};
		}

		/**
         * see parent.
         */
		public VirtualCurrencyPack[] GetCurrencyPacks()
		{
			return new VirtualCurrencyPack[] { };
		}

		/**
         * see parent.
         */
		public VirtualCategory[] GetCategories()
		{
			return new VirtualCategory[] { };
		}
	}
}
