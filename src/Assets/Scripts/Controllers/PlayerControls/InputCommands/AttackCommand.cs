/*
 * An input command that starts the player's attack. It is ignored while movement is locked or
 * while another player action is running. The player reference is captured at construction.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Controllers.PlayerControls.InputCommands
{
	public class AttackCommand : BaseCommand
	{
		PlayerViewController _playerViewController;

		public AttackCommand(GameManager gameManager) : base(gameManager)
		{
			_playerViewController = gameManager.DataManager.MainGameLogic.LevelManager.Player;
		}

		public override void Run(Vector2? value)
		{
			if(_playerViewController.PlayerMovementController.Locked)
			    return;

			if(_playerViewController.CurrentPlayerAction != null)
				return;

			_playerViewController.PlayerEquipmentController.AttackStarted();
		}
	}
}
