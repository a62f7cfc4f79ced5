namespace Controllers.MainManagers
{
    /// <summary>
    /// Game-wide helpers shared by the data models.
    /// </summary>
    public class GameUtilitiesManager
    {
        // Salt added to values kept as strings (item amounts, prices) so that they are not stored as they are
        public static readonly int RandomInt = new System.Random().Next(1000, 100000);
    }
}
