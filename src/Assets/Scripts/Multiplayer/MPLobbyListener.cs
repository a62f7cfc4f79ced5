namespace Multiplayer
{
    /// <summary>
    /// The multiplayer lobby: shows the status of the room being set up.
    /// </summary>
    public interface MPLobbyListener
    {
        void SetLobbyStatusMessage(string message);
    }
}
