namespace Controllers.World.Loot
{
    /// <summary>
    /// The kind of a loot box of the level (LootInventoryBox): it decides which reward the box is filled with.
    /// </summary>
    public enum LootType
    {
        Default,
        GasStation,
        GasStationFuel,
        Bunker,
        Rocket
    }
}
