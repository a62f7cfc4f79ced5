using Controllers.Characters.PlayerControllers;

namespace Models.Interactive.Interfaces
{
    /// <summary>
    /// An object of the world that the player can use
    /// </summary>
    public interface IBaseInteractive
    {
        /// <summary>
        /// Called when the player uses the object; returns false when the use did not happen
        /// </summary>
        bool Use(PlayerViewController pvc = null);
    }
}
