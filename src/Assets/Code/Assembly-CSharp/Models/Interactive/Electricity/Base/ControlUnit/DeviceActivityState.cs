namespace Models.Interactive.Electricity.Base.ControlUnit
{
    /// <summary>
    /// Position of a switch: on or off
    /// </summary>
    public enum DeviceActivityState
    {
        OffState,
        OnState
    }
}
