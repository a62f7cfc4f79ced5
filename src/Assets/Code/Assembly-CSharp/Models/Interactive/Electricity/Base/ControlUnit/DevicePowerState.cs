namespace Models.Interactive.Electricity.Base.ControlUnit
{
    /// <summary>
    /// Whether power comes to a switch from its control unit
    /// </summary>
    public enum DevicePowerState
    {
        NoPower,
        HasPower
    }
}
