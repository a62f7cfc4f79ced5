/*
 * An input command that ends use. It is ignored while movement is locked. On foot, it turns the
 * use button state off. When CarViewController is set, it exits the car instead. The player is
 * captured at construction.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Controllers.PlayerControls.InputCommands
{
	public class StopUseCommand : BaseCommand
	{
		PlayerViewController _playerViewController;

		public StopUseCommand(GameManager gameManager) : base(gameManager)
		{
			_playerViewController = gameManager.DataManager.MainGameLogic.LevelManager.Player;
		}

		public override void Run(Vector2? value)
		{
			if(_playerViewController.PlayerMovementController.Locked)
			    return;

			if (_playerViewController.WorldInteractionController.CarViewController == null)
			{
				_playerViewController.WorldInteractionController.ChangeUseButtonState(false);
			}
			else
			{
				_playerViewController.WorldInteractionController.ExitCar();
			}
		}
	}
}
