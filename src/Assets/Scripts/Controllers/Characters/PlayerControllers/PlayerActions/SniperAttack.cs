/*
 * Sets the sniper attack timings after the base Init: action time 0.5 and hit time 0.02, with the
 * current timer reset.
 */
namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class SniperAttack : BasePlayerAction
    {

        public SniperAttack()
        {
        }

        public override void Init()
        {
            base.Init();
            _actionTime = 0.5f;
            _hitTime = 0.02f;
            _currentActionTime = 0;
        }
    }
}
