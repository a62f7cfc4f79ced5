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
			aon = 0.05f;
			_currentActionTime = 0;
		}
	}
}
