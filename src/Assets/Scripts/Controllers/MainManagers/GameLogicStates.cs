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
    /// The game's start, one step a frame unless the player paused it (the game data is read from the references by
    /// DataManager.Initialize): the loader fills, then hides and the main menu opens. The game stays in this state while the main menu is open.
    /// </summary>
    public class GameLogicInitializationState : GameLogicBaseState
    {
        private int _step;

        public bool LoadingFinished { get; private set; }

        public override void Enter()
        {
            Debug.Log("Game logic: initialization");
        }

        public override void Update(float delta)
        {
            if (LoadingFinished || Logic.LoadingPaused)
            {
                return;
            }

            switch (_step++)
            {
                case 0:
                    GameManager.DisplayManager.SetLoaderContents(0.3f, "ui-loading");
                    break;
                default:
                    GameManager.DisplayManager.SetLoaderContents(1f, "ui-loading");
                    GameManager.DisplayManager.HideLoader();
                    GameManager.DisplayManager.ShowScreenView("MainMenuScreen");
                    LoadingFinished = true;
                    Debug.Log("Game logic: main menu");
                    break;
            }
        }
    }
}
