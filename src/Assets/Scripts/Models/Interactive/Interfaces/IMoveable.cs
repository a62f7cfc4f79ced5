using Controllers.Characters.PlayerControllers;

namespace Models.Interactive.Interfaces
{
    /// <summary>
    /// An object of the world that the player can pick up, carry and put down
    /// </summary>
    public interface IMoveable
    {
        bool Grab(PlayerViewController player);

        bool Place();
    }
}
