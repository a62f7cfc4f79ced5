namespace Models.Interactive.Interfaces
{
    /// <summary>
    /// An object of the world that reacts on a long tap of the use button
    /// </summary>
    public interface ILongTapInteractive
    {
        void ByLongTapUse();
    }
}
