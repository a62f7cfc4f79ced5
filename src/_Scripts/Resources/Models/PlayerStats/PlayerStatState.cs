/*
 * The three levels a player stat is reported in: Normal, Low and Zero.
 */
namespace Models.PlayerStats
{
    public enum PlayerStatState
    {
        Normal,
        Low,
        Zero
    }
}
