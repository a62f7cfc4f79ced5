
/*
 * Controller for empty hands: it holds no item, switches the HUD to its simple layout, plays the
 * attack animation on attack and swaps between normal and run animations.
 */
namespace Models.PlayerItems.ItemControllers
{
	public class EmptyItemController : BaseItemController
	{
		public EmptyItemController()
			: base()
		{

		}

		protected override void OnControllerInitialize()
		{
			base.OnControllerInitialize();
			// The selection is cleared after base initialization.
			SelectedItem = null;
		}

		protected override void OnControllerEnable()
		{
			base.OnControllerEnable();
			GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
		}

		public override void AttackStarted()
		{
			base.AttackStarted();
			HandsController.SetAnimation(HandsAnimationType.Attack);
		}

		public override void OnRunModeChanged(bool runMode)
		{
			if (HandsController.LastAnimationType != HandsAnimationType.Attack) // is not running using attack button
				HandsController.SetAnimation(!runMode ? HandsAnimationType.Normal : HandsAnimationType.Run);
		}

	}
}
