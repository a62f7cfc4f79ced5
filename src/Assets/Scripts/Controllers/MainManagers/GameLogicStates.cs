using Tools.FiniteStateMachine;
using UnityEngine;

namespace Controllers.MainManagers
{
    /// <summary>
    /// Base of the main game logic's states: gives them the logic and the game manager.
    /// </summary>
    public class GameLogicBaseState : FsmBaseState
    {
        protected MainGameLogic Logic;
        protected GameManager GameManager;

        public override void Initialize()
        {
            Logic = (MainGameLogic)Fsm.MainObject;
            GameManager = Logic.GameManager;
        }
    }

    /// <summary>
    /// The game's start: the references are loaded; once the loader has been shown, it hides and the main menu opens.
    /// The game stays in this state while the main menu is open.
    /// </summary>
    public class GameLogicInitializationState : GameLogicBaseState
    {
        private bool _mainMenuShown;

        public override void Enter()
        {
            Debug.Log("Game logic: initialization");
            GameManager.DisplayManager.SetLoaderContents(1f, "ui-loading");
        }

        public override void Update(float delta)
        {
            if (_mainMenuShown)
            {
                return;
            }

            _mainMenuShown = true;
            GameManager.DisplayManager.HideLoader();
            GameManager.DisplayManager.ShowScreenView("MainMenuScreen");
            Debug.Log("Game logic: main menu");
        }
    }
}
