/*
 * Drives the time of day of the scene's TOD_Sky from the game clock. Initialize finds the
 * environment controller and the sky. The sky found in the scene replaces any SkyController set in
 * the inspector, and its child camera becomes the skybox camera. Each ManualUpdate then sets the
 * sky hour from the smoothed day-night cycle.
 */
using UnityEngine;

namespace Controllers.World
{
    public class SkyTimeChangeController : MonoBehaviour
    {
        public TOD_Sky SkyController;
        public GameObject SkyboxCamera;

        private WorldEnvironmentController _worldEnvironmentController;
        private float _cyclePercentSmooth;

        private const float HOURS_IN_ONE_DAY = 24f;

        public void Initialize()
        {
            _worldEnvironmentController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.WorldEnvironmentController;
            InitializeSkyController();
        }

        private void InitializeSkyController()
        {
            // Overrides the inspector value; if no TOD_Sky exists, ManualUpdate does nothing.
            SkyController = FindObjectOfType<TOD_Sky>();
            if (SkyController != null)
            {
                var camera = SkyController.gameObject.GetComponentInChildren<Camera>();
                if (camera != null)
                {
                    SkyboxCamera = camera.gameObject;
                }
            }
        }


        public void ManualUpdate(float deltaTime)
        {
            if (_worldEnvironmentController != null && SkyController != null)
            {
                _cyclePercentSmooth = GameTimeController.Instance.GetDayNightCycleSmoothPercent();
                // Scales the cycle value to hours; for example, 0.25 gives hour 6 and 0.5 gives
                // hour 12.
                SkyController.Cycle.Hour = _cyclePercentSmooth*HOURS_IN_ONE_DAY;
            }
        }
    }
}
