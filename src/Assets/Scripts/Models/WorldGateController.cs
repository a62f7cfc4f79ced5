/*
 * Drives a world gate by game hour. Update checks it every frame once Init has supplied the game
 * time controller.
 */
using Assets.Scripts.Controllers.World;
using Assets.Scripts.Models.MovementObjects.Door;
using UnityEngine;

namespace Assets.Scripts.Models
{
    public class WorldGateController : MonoBehaviour
    {
        public Door DoorObject;
        public Door DoorLowPolyObject;

        private GameTimeController _gameTime;

        public void Init(Controllers.GameManager gameManager)
        {
            _gameTime = gameManager.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController.GameTimeController;
        }

        private void Update()
        {
            Refresh();
        }

        public void Refresh()
        {
            // Before Init runs there is no time source, so the per-frame check does nothing.
            if (_gameTime == null) return;
            // && binds tighter than ||. Activate runs when the door is activated between hours 8
            // and 19, or when it is not activated at hour 20 or later or before 8. For example, at
            // hour 21 with ActivatedState false both doors get Activate. Only DoorObject's state
            // is tested.
            if (DoorObject.ActivatedState && _gameTime.Hours >= 8 && _gameTime.Hours < 20 || !DoorObject.ActivatedState && (_gameTime.Hours >= 20 || _gameTime.Hours < 8))
            {
                DoorObject.Activate();
                DoorLowPolyObject.Activate();
            }
        }
    }
}
