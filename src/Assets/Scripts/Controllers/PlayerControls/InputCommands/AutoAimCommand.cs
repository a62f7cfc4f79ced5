/*
 * Input command that, when player movement is unlocked and auto-aim is enabled, calls
 * AutoAimChanged on the player's equipment controller. The value argument is ignored, and the
 * player is cached once, when the command is constructed.
 */
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Controllers.PlayerControls.InputCommands
{
    public class AutoAimCommand : BaseCommand
    {
        private PlayerViewController _playerViewController;

        public AutoAimCommand(GameManager gameManager) : base(gameManager)
        {
            _playerViewController = gameManager.DataManager.MainGameLogic.LevelManager.Player;
        }

        public override void Run(Vector2? value)
        {
            if (_playerViewController.PlayerMovementController.Locked)
            {
                return;
            }

            if (_playerViewController.PlayerEquipmentController.AutoAimEnabled)
            {
                _playerViewController.PlayerEquipmentController.AutoAimChanged();
            }
        }
    }
}
