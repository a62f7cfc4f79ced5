/*
 * Sets a 0.92-second melee action whose hit fires 0.458 seconds into each cycle.
 */
namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class MeleeAttack : BasePlayerAction
    {
        public override void Init()
        {
            base.Init();
            _actionTime = 0.92f;
            _hitTime = 0.458F;
            _currentActionTime = 0f;
        }
    }
}
