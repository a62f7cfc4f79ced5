/*
 * Hands controller with no triggers at all, so it ignores every SetAnimation call.
 */
namespace Models.PlayerItems.HandsControllers
{
    public class NoHandsController : BaseHandsController
    {
        
    }
}
