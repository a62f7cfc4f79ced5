/*
 * Loads coin packs and shop placements from the MoneyShop reference JSON, registers the packs with
 * Unity IAP, and credits coins when a purchase arrives. Init parses both data sets and then starts
 * purchasing, but only while the static store controller is still null. OnInitialized later stores
 * the controller and extension provider in static fields. From then on, every instance sees the
 * store as ready and Init skips all setup. InitializeCurrencyDepensiveData reads localized prices,
 * so it only does work once the store is ready. ProcessPurchase matches the bought product to a
 * pack by InnerName, adds coins, logs analytics and records the transaction.
 */
using System;
using System.Collections.Generic;
using Controllers.MainManagers;
using Controllers.MainManagers.GameReferences;
using Models;
using Models.ShopModels;
using Tools.WorkWithFiles;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Controllers.MainManagers.InApps
{
	public class OihInAppController : MonoBehaviour,IStoreListener
	{
		/// <summary>
		/// Static and shared by every instance of this controller. It stays null until
		/// OnInitialized runs, and IsStoreControllerReady and Init test it.
		/// </summary>
		public static IStoreController m_StoreController;
        private static IExtensionProvider m_StoreExtensionProvider;
		private GameManager _gameManager;

		public List<ShopItemMoneyModel> MoneyItems = new List<ShopItemMoneyModel>();
		public ShopDataModel ShopData = new ShopDataModel();

		/// <summary>
		/// Makes the price-based bonus calculation run at most once. It is set only after the
		/// calculation succeeds.
		/// </summary>
		private bool _moneyItemsReady;

		public void Init(GameManager gameManager)
		{
			_gameManager = gameManager;
			// Reference parsing and store registration happen only until the first successful
			// store initialization.
			if (m_StoreController == null) {
				
				// The packs must be parsed before InitializePurchasing, because that method
				// registers whatever MoneyItems holds at that moment.
				InitializeProductsFromReferences();
				InitializeItemsProductsFromReferences();
			    InitializePurchasing();
			}
		}

		public bool IsStoreControllerReady()
		{
			return m_StoreController != null;
		}

		/// <summary>
		/// Computes each pack's display values relative to MoneyItems[0], which is used as the
		/// price baseline. MoneyItems must be non-empty. If the store is not ready, the call does
		/// nothing and can be repeated later.
		/// </summary>
		public void InitializeCurrencyDepensiveData()
		{
			if (!_moneyItemsReady && m_StoreController != null)
			{
				var cheapestItem = MoneyItems[0];
				float cheapestItemPrice = System.Convert.ToSingle(m_StoreController.products.WithID(cheapestItem.InnerName).metadata.localizedPrice);
				var cheapestItemCoins = cheapestItem.MoneyToAdd.Value;
				cheapestItem.Amount = cheapestItemCoins;
				cheapestItem.RegularAmount = cheapestItemCoins;
				cheapestItem.PlusPercent = 0;

				foreach (var MoneyItem in MoneyItems)
				{
					if (MoneyItem != cheapestItem)
					{
						float currItemPrice = System.Convert.ToSingle(m_StoreController.products.WithID(MoneyItem.InnerName).metadata.localizedPrice);

						float itemPriceRate = currItemPrice / cheapestItemPrice;

						float regularAmount = itemPriceRate * cheapestItemCoins;

						// Example: baseline 0.99 for 100 coins, and this pack 4.99 for 600 coins.
						// The rate is about 5.04, so RegularAmount is about 504. 600/504 gives
						// 119, and 119 is reported as 19. Values at or below 100 are left
						// unchanged.
						int plusPercent = Mathf.FloorToInt((float)(MoneyItem.MoneyToAdd.Value / regularAmount) * 100);
						if (plusPercent > 100)
						{
							plusPercent -= 100;
						}

						MoneyItem.Amount = MoneyItem.MoneyToAdd.Value;
						MoneyItem.RegularAmount = (int)regularAmount;
						MoneyItem.PlusPercent = plusPercent;
						Debug.LogWarning(MoneyItem.Amount);
						Debug.LogWarning(MoneyItem.RegularAmount);
						Debug.LogWarning(MoneyItem.PlusPercent);
					}
				}

				// Set only after the loop, so an early call while the store is null leaves the
				// flag false.
				_moneyItemsReady = true;
			}
		}

        /// <summary>
        /// Appends one ShopItemMoneyModel per entry of the "slots" object, in dictionary order.
        /// That order decides which pack becomes MoneyItems[0], the price baseline. The list is not
        /// cleared first.
        /// </summary>
        private void InitializeProductsFromReferences()
        {
		    var refString = _gameManager.DataManager.ResourcesManager.ReferencesManager.GetReference(ReferencesNames.MoneyShop);
			
			var moneySlots = MyJsonHelper.ConvertToDictStringObject(new JSONObject(refString));
		    
			var dictionary = MyJsonHelper.ConvertToDictStringObject(moneySlots["slots"]);
			
			foreach (var t in dictionary)
			{
				ShopItemMoneyModel item = new ShopItemMoneyModel(t.Value) { };
				
				MoneyItems.Add(item);
			}
		}

		/// <summary>
		/// Rebuilds ShopData.Items from "placed_products". Each key maps to the list of string
		/// values in its JSON array, and any previous contents are replaced.
		/// </summary>
		private void InitializeItemsProductsFromReferences()
		{
			string refString = _gameManager.DataManager.ResourcesManager.ReferencesManager.References["MoneyShop"];

			var moneySlots = MyJsonHelper.ConvertToDictStringObject(new JSONObject(refString));

			var placedProducts = MyJsonHelper.ConvertToDictStringObject(moneySlots["placed_products"]);

			ShopData.Items = new Dictionary<string, List<string>>();

			foreach (var shopItem in placedProducts)
			{
				ShopData.Items[shopItem.Key] = new List<string>();
				foreach (var item in shopItem.Value.list)
				{
					ShopData.Items[shopItem.Key].Add(item.str);
				}
			}
		}

		#region InApp API interface

		/// <summary>
		/// Registers each pack under its InnerName, with store-specific ids for Google Play and the
		/// Apple App Store. Initialization is asynchronous: the result arrives in OnInitialized or
		/// OnInitializeFailed.
		/// </summary>
		public void InitializePurchasing()
		{
			if (IsInitialized())
			{
				return;
			}

			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			foreach (var moneyItem in MoneyItems)
			{
				builder.AddProduct(moneyItem.InnerName, moneyItem.ProductType, new IDs() {
					{moneyItem.GooglePlayId, "GooglePlay"},
					{moneyItem.AppStoreId, "AppleAppStore"} 
				});
			}
			UnityPurchasing.Initialize(this, builder);
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Debug.Log("OnInitialized: PASS");
			m_StoreController = controller;
			m_StoreExtensionProvider = extensions;
		}

		/// <summary>
		/// Both the controller and the extension provider must be set, and both come from
		/// OnInitialized.
		/// </summary>
		private bool IsInitialized()
		{
            return (m_StoreController != null && m_StoreExtensionProvider != null);
		}

		public void BuyConsumable(string productId)
		{
			BuyProductID(productId);
		}
		
		/// <summary>
		/// Unknown or unavailable products, and calls made before initialization, are only logged.
		/// A started purchase finishes later in ProcessPurchase or OnPurchaseFailed.
		/// </summary>
		void BuyProductID(string productId)
		{
			if (IsInitialized())
			{
				Product product = m_StoreController.products.WithID(productId);

				if (product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					m_StoreController.InitiatePurchase(product);
				}
				else
				{
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			else
			{
				Debug.Log("BuyProductID FAIL. Not initialized.");
			}
		}

		// Restore purchases previously made by this customer.
		public void RestorePurchases()
		{
			if (!IsInitialized())
			{
				Debug.Log("RestorePurchases FAIL. Not initialized.");
				return;
			}

			// Restoring is attempted only on iOS and macOS players, through the Apple extension.
			// Restored transactions are delivered through ProcessPurchase, and this callback only
			// logs.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				Debug.Log("RestorePurchases started ...");

				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

				apple.RestoreTransactions((result) =>
					{
						Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
					}
				);
			}
			else
			{
				Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}

		public void OnInitializeFailed (InitializationFailureReason error)
		{
			Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		}
		
		/// <summary>
		/// The found flag credits coins only once, even if several packs share an InnerName. The
		/// method returns Complete even for an unrecognized product, which tells the store the
		/// transaction is finished.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
		{
			bool found = false;

			foreach (var MoneyItem in MoneyItems)
			{
				if (String.Equals(args.purchasedProduct.definition.id, MoneyItem.InnerName,
					           StringComparison.Ordinal))
				{
					if (!found)
					{
						AddCaps(MoneyItem.MoneyToAdd.Value);

						SendAnalyticsEvent(args.purchasedProduct.definition.id);

						found = true;
						// Only a pack granting exactly 100000 coins unlocks the Richman
						// achievement.
						if (MoneyItem.MoneyToAdd.Value == 100000)
							_gameManager.DataManager.NetworkPart.SocialManager.AchievementsController.Unlock(AchievementType.Richman);
					}
				}
			}

			if (found)
				_gameManager.DataManager.NetworkPart.NetworkApi.WriteMoneyPurchase(args.purchasedProduct.transactionID);
			else
				Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
			return PurchaseProcessingResult.Complete;
		}

		private void SendAnalyticsEvent(string itemId)
		{ 
			Product product = m_StoreController.products.WithID(itemId); 
			// The analytics label is the item id prefixed with "Android_", and the localized title
			// is sent as the second argument.
			_gameManager.DataManager.NetworkPart.Analytics.LogEvent("Purchase", product.metadata.localizedTitle, "Android_" + itemId, 1); 
		}

		public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
		{
			Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
				product.definition.storeSpecificId, failureReason));
		}

		/// <summary>
		/// Adds the amount to the current balance and passes both the new total and the delta.
		/// Example: a balance of 250 plus 100 gives WriteMoney(350, 100).
		/// </summary>
		public void AddCaps(int amount) 
		{
			int newAmount = _gameManager.DataManager.ShopManager.GameMoney.GetMoneyAmount();
			newAmount += amount;
			_gameManager.DataManager.ShopManager.GameMoney.WriteMoney(newAmount, amount);
		}
		#endregion
	}
}
