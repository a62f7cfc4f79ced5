namespace Controllers.World.Wheather
{
    /// <summary>
    /// The phase of a weather event: not started yet, started, or stopped (and to be removed).
    /// </summary>
    public enum WeatherStatus
    {
        None,
        Starting,
        Stopped
    }
}
