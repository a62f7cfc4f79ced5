/*
 * Camera mode of the player: the normal view or the underwater view.
 */
namespace Controllers.Characters.PlayerControllers
{
    public enum PlayerCameraMode
    {
        Normal,
        Underwater
    }
}
