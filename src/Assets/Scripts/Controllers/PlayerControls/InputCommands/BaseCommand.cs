/*
 * Base for input commands that keeps the GameManager; the parameterless Run forwards to Run(null)
 * when there is no axis value.
 */
using UnityEngine;

namespace Controllers.PlayerControls.InputCommands
{
    public abstract class BaseCommand
    {
        protected GameManager _gameManager;
        public abstract void Run(Vector2? value);

        protected BaseCommand(GameManager gameManager)
        {
            _gameManager = gameManager;
        }

        public virtual void Run()
        {
            Run(null);
        }
    }
}
