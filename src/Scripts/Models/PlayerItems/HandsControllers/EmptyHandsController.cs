/*
 * Empty hands map idle, attack and run to triggers of the same names. Reload and show have no
 * trigger.
 */
namespace Models.PlayerItems.HandsControllers
{
    public class EmptyHandsController : BaseHandsController
    {
        protected override void InitAnimations()
        {
            base.InitAnimations();
            Animations[HandsAnimationType.Idle] = "Idle";
            Animations[HandsAnimationType.Attack] = "Attack";
            Animations[HandsAnimationType.Run] = "Run";
        }
    }
}
