/*
 * A pistol attack action with a 0.04 cycle, whose hit lands halfway, at 0.02.
 */
namespace Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions
{
	public class PistolAttack : BasePlayerAction
	{
		public override void Init()
		{
			base.Init();
			_actionTime = 0.04f;
			_hitTime = 0.02f;

			_currentActionTime = 0;
		}
	}
}
