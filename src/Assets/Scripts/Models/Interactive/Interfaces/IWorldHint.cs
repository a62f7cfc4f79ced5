namespace Models.Interactive.Interfaces
{
    /// <summary>
    /// An object of the world that shows a hint when the player looks at it
    /// </summary>
    public interface IWorldHint
    {
        string GetHint();
    }
}
