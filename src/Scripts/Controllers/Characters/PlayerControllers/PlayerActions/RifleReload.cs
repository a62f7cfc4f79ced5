/*
 * A rifle reload action that lasts 3 units of ManualUpdate time and sets no hit time.
 */
namespace Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerActions
{
	public class RifleReload : BasePlayerAction
	{
		public override void Init()
		{
			base.Init();

			_actionTime = 3f;
			_currentActionTime = 0;
		}
	}
}
