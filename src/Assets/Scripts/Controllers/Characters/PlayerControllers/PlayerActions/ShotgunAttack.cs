/*
 * Shotgun attack timings after the base Init: action time 0.5, hit time 0.05, and the current
 * timer at zero.
 */
namespace Controllers.Characters.PlayerControllers.PlayerActions 
{
	public class ShotgunAttack : BasePlayerAction
	{
		public ShotgunAttack()
		{            
		}
		
		public override void Init()
		{
		    base.Init();
			_actionTime = 0.5f;
			_hitTime = 0.05f;
			_currentActionTime = 0;
		}
	}
}
