/*
 * Sets a 2.7-second bow action whose hit fires 2.4 seconds into each cycle.
 */
namespace Controllers.Characters.PlayerControllers.PlayerActions
{
    public class BowAttack : BasePlayerAction
    {
        public override void Init()
        {
            base.Init();
            _actionTime = 2.7f;
            _hitTime = 2.4f;
            _currentActionTime = 0f;
        }
    }
}
