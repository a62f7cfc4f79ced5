namespace Controllers.Multiplayer
{
    /// <summary>
    /// The network that carries the multiplayer game.
    /// </summary>
    public enum MultiplayerType
    {
        Forge,
        GooglePlayGames
    }
}
