/*
 * A rocket launcher attack action with a 0.5 cycle, whose hit lands almost at once, at 0.02.
 */
namespace Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions
{
	public class RocketLauncherAttackAction : BasePlayerAction
	{

		public override void Init()
		{
			base.Init();
			_actionTime = 0.5f;
			_hitTime = 0.02f;

			_currentActionTime = 0;
		}
	}
}
