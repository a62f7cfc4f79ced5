/*
 * Each frame, calls Activate on both gate doors when the main door is activated during hours 8 to
 * 19, or not activated during hours 20 to 7. Init must supply the game time first.
 */
using Models.MovementObjects.Door;
using Controllers;
using Controllers.World;
using UnityEngine;

namespace Models
{
    public class WorldGateController : MonoBehaviour
    {
        public Door DoorObject;
        public Door DoorLowPolyObject;
        private GameTimeController _gameTime;

        public void Init(GameManager gameManager)
        {
            _gameTime = gameManager.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController.GameTimeController;
        }

        private void Update()
        {
            Refresh();
        }

        public void Refresh()
        {
            // Nothing runs until Init has cached the game time controller.
            if (_gameTime != null)
            {
                // For example, at hour 21 with the door not activated, Activate is called, while
                // at hour 10 with the door not activated, nothing happens. Only the main door's
                // state is checked, and the low-poly door follows it.
                if (((DoorObject.ActivatedState) && (_gameTime.Hours >= 8) && (_gameTime.Hours < 20)) ||
                    ((!DoorObject.ActivatedState) && ((_gameTime.Hours >= 20) || (_gameTime.Hours < 8))))
                {
                    DoorObject.Activate();
                    DoorLowPolyObject.Activate();
                }
            }
        }
    }
}
