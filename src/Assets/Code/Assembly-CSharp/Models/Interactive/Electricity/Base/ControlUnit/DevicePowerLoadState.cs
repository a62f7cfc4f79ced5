namespace Models.Interactive.Electricity.Base.ControlUnit
{
    /// <summary>
    /// Whether the produced power covers the consumption of the line
    /// </summary>
    public enum DevicePowerLoadState
    {
        EnoughPower,
        LineOverload
    }
}
