namespace Controllers.MainManagers.EventManager.Events
{
    /// <summary>
    /// The kinds of the in-game events (InGameEventBase.EventType).
    /// </summary>
    public enum InGameEvents
    {
        DroneFlying
    }
}
