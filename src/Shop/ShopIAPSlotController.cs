/*
 * Store row for a real-money product: Init keeps the product id, shows the name, loads the price
 * and wires the buy button to a market purchase of that id.
 */
using Soomla.Store;
using UnityEngine;

public class ShopIAPSlotController : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel PriceLabel;
    public GameObject BuyButton;

    private string _itemId;

    public void Init(string itemId, string name)
    {
        _itemId = itemId;

        NameLabel.text = name;
       
        GetPrice();
        UIEventListener.Get(BuyButton).onClick += BuyClicked;
    }

    private void GetPrice()
    {
        PurchasableVirtualItem pvItem = StoreInfo.GetPurchasableItemWithProductId(_itemId);
        var marketItem = ((PurchaseWithMarket) pvItem.PurchaseType).MarketItem;
        // The market's localized price string wins; if it is empty, the raw price is formatted,
        // e.g. 1.5 gives "1.5 $".
        if (string.IsNullOrEmpty(marketItem.MarketPriceAndCurrency))
            PriceLabel.text = marketItem.Price.ToString("0.0#") + " $";
        else
            PriceLabel.text = marketItem.MarketPriceAndCurrency;
    }

    public void BuyClicked(GameObject go)
    {
        SoomlaStore.BuyMarketItem(_itemId, "completed");
    }
}
