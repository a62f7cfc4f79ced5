namespace Models.Interactive.Electricity.Base.ControlUnit
{
    /// <summary>
    /// Work state of an electric device (saved as int: 0 stopped, more than 0 working)
    /// </summary>
    public enum DeviceWorkState
    {
        Stopped,
        Working
    }
}
