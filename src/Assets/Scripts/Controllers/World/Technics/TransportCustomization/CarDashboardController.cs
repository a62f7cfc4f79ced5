/*
 * Moves three dashboard needles from a car view: speed, fuel level and engine rpm. Initialize must
 * run before ManualUpdate, because it stores the car and sets each needle's range.
 */
using UnityEngine;

namespace Controllers.World.Technics.TransportCustomization
{
    public class CarDashboardController: MonoBehaviour
    {
        public TechDashboardArrowController SpeedArrow;
        public TechDashboardArrowController GasLevelArrow;
        public TechDashboardArrowController RpmArrow;

        private SceneCarViewController _carController;

        public void Initialize(SceneCarViewController carController)
        {
            _carController = carController;
            
            SpeedArrow.Initialize(-130, 120);
            GasLevelArrow.Initialize(-60, 120);
            RpmArrow.Initialize(-120,130);
        }

        public void ManualUpdate(float deltaTime)
        {
            // Speed is multiplied by 30 and rpm divided by 6000, so 3000 rpm gives 0.5. The
            // deltaTime argument is not used.
            SpeedArrow.SetValue(30 * _carController.SpeedValue);
            GasLevelArrow.SetValue(_carController.GetApproxGasLevelCondition());
            RpmArrow.SetValue(_carController.CarPhysicsController.GetCurrentEngineRpm()/6000f);
        }
    }
}
