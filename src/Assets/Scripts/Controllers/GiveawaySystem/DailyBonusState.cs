namespace Controllers.GiveawaySystem
{
    /// <summary>
    /// State of one day of the daily bonus
    /// </summary>
    public enum DailyBonusState
    {
        Future,
        Now,
        Taked,
        Missed
    }
}
