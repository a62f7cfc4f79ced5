/*
 * Tracks which top-level game logic state is active by listening to its own state-change event and
 * copying the current state's class name into the public CurrentGameState value. Other code can
 * then read a plain enum instead of inspecting state types, but only after Activate has run.
 */
using Tools.FiniteStateMachine;
using UnityEngine;

namespace Controllers.MainManagers
{
    public class MainGameLogicStateMachine : FiniteStateMachine
    {
        /// <summary>
        /// Represents what GameState is true right now
        /// </summary>
        public GameState CurrentGameState;

        public MainGameLogicStateMachine(MonoBehaviour mainObject) : base(mainObject)
        {
        }

        public override void Activate()
        {
            // Subscribing before the first GoTo lets the initial transition already update
            // CurrentGameState.
            OnStateChanged += OnStateChangedHandler;
            GoTo<GameLogicInitializationState>();
        }

        private void OnStateChangedHandler(FiniteStateMachine finiteStateMachine)
        {
            // States are matched by their type name as a string, so renaming a state class stops
            // this mapping without a compile error, and any unmatched name leaves CurrentGameState
            // unchanged.
            switch (finiteStateMachine.CurrentStateType.Name)
            {
                case "GameLogicInitializationState":
                    CurrentGameState = GameState.GameLogicInitializationState;
                    break;
                case "GameLogicWaitForLoadingSceneState":
                    CurrentGameState = GameState.GameLogicLoadingSceneState;
                    break;
                case "GameLogicOnLevelLoadState":
                    CurrentGameState = GameState.GameLogicOnLevelLoadState;
                    break;
                case "GameLogicRestoreLevelFromSaveState":
                    CurrentGameState = GameState.GameLogicRestoreLevelFromSaveState;
                    break;
                case "GameLogicLocalLevelState":
                    CurrentGameState = GameState.GameLogicLocalLevelState;
                    break;
                case "GameLogicGlobalMapState":
                    CurrentGameState = GameState.GameLogicGlobalMapState;
                    break;
                default:
                    break;
            }
        }
    }
}
