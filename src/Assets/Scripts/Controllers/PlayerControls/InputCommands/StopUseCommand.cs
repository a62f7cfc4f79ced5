using Assets.Scripts.Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Assets.Scripts.Controllers.PlayerControls.InputCommands
{
	public class StopUseCommand : BaseCommand
	{
		PlayerViewController _playerViewController;

		public StopUseCommand(GameManager gameManager) : base(gameManager)
		{
			_playerViewController = gameManager.LevelManager.Player;
		}

		public override void Run(Vector2? value)
		{
			if(_playerViewController.PlayerMovementController.Locked)
			    return;

			if (_playerViewController.WorldInteractionController.CarController == null)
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
