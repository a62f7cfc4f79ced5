/*
 * States of the crafting controller: choosing craft settings, or a craft running.
 */
namespace Controllers.Characters.PlayerControllers
{
    public enum CraftControllerState
    {
        CraftSettings,
        CraftInProgress
    }
}
