/*
 * Rocket launcher reload: action time 3 and the timer zeroed, with the hit time left to the base
 * Init.
 */
namespace Controllers.Characters.PlayerControllers.PlayerActions 
{
	public class RocketLauncherReloadAction : BasePlayerAction
	{						
		public RocketLauncherReloadAction()
		{            
		}
		
		public override void Init()
		{
			base.Init();
			_actionTime = 3f;
			_currentActionTime = 0;
		}
	}
}
