/*
 * A pistol reload action that lasts 2 units of ManualUpdate time and sets no hit time.
 */
namespace Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions
{
	public class PistolReload : BasePlayerAction
	{
		public override void Init()
		{
			base.Init();

			_actionTime = 2f;
			_currentActionTime = 0;
		}
	}
}
