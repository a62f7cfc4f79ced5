namespace Models.Interactive.Electricity.Base.ControlUnit
{
    /// <summary>
    /// Whether a device has fuel to burn
    /// </summary>
    public enum DeviceFuelState
    {
        OutOfFuel,
        HasFuel
    }
}
