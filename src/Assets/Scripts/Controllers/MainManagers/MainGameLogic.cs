using Controllers.GameScenesManagement;
using UnityEngine;

namespace Controllers.MainManagers
{
    /// <summary>
    /// The game's main logic: the scenes manager and the state machine that leads from loading to the main menu and the levels.
    /// </summary>
    public class MainGameLogic : MonoBehaviour
    {
        public GameManager GameManager { get; private set; }
        public GameScenesManager GameScenesManager { get; private set; }
        public MainGameLogicStateMachine StateMachine { get; private set; }

        public void Initialize(GameManager gameManager)
        {
            GameManager = gameManager;

            GameScenesManager = gameObject.AddComponent<GameScenesManager>();
            GameScenesManager.Initialize();

            StateMachine = new MainGameLogicStateMachine(this);
        }

        public void StartLoading()
        {
            StateMachine.Activate();
        }

        public GameState GetCurrentGameState()
        {
            return StateMachine.CurrentGameState;
        }

        private void Update()
        {
            if (StateMachine.CurrentState != null)
            {
                StateMachine.CurrentState.Update(Time.deltaTime);
            }
        }
    }
}
