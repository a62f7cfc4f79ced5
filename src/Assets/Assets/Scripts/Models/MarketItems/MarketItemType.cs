namespace Models.MarketItems
{
    /// <summary>
    /// Direction of a market deal: the player sells the item to the market or buys it from the market
    /// </summary>
    public enum MarketItemType
    {
        FromPlayer,
        ToPlayer
    }
}
