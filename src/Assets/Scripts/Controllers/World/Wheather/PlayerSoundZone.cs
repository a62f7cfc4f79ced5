namespace Controllers.World.Wheather
{
    /// <summary>
    /// The kind of place the player is in, which chooses the ambient sound that plays.
    /// </summary>
    public enum PlayerSoundZone
    {
        None,
        Beach,
        Forest,
        NightForest,
        UnderWater
    }
}
