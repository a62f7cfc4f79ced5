// Stand-in for Soomla Store (third-party Unity asset, namespace Soomla.Store): the in-app store.
// No store is reachable: it knows no items and a purchase never goes through.
namespace Soomla.Store
{
    public static class SoomlaStore
    {
        public static void BuyMarketItem(string productId, string payload)
        {
        }
    }

    public static class StoreInfo
    {
        public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId)
        {
            return null;
        }
    }

    public class PurchasableVirtualItem
    {
        public PurchaseType PurchaseType;
    }

    public class PurchaseType
    {
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;
    }

    public class MarketItem
    {
        public string MarketPriceAndCurrency;
        public double Price;
    }
}
