namespace Utility
{
    /// <summary>
    /// Helpers on float values
    /// </summary>
    public static class FloatExtensions
    {
        /// <summary>
        /// The value lies between min and max (both included)
        /// </summary>
        public static bool InRange(this float value, float min, float max)
        {
            return value >= min && value <= max;
        }
    }
}
