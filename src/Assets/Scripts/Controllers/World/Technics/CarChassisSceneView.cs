/*
 * Binds a car's four wheel views, assigned in the inspector, to the matching wheels of a chassis
 * model; Initialize must be given the model before the wheel views are used.
 */
using Controllers.World.Technics.TransportCustomization;
using UnityEngine;

namespace Controllers.World.Technics
{
	public class CarChassisSceneView : MonoBehaviour
	{
		[SerializeField]
		public VehicleWheelView WheelFrontRightView;

		[SerializeField]
		public VehicleWheelView WheelFrontLeftView;

		[SerializeField]
		public VehicleWheelView WheelRearRightView;

		[SerializeField]
		public VehicleWheelView WheelRearLeftView;

		private CarChassisController _chassisModel;
		
		public void Initialize(CarChassisController chassisModel)
		{
			_chassisModel = chassisModel;
			
			InitializeWheelViews();
		}


		private void InitializeWheelViews()
		{
			WheelFrontRightView.Initialize(_chassisModel.WheelFrontRight);
			WheelFrontLeftView.Initialize(_chassisModel.WheelFrontLeft);
			WheelRearRightView.Initialize(_chassisModel.WheelRearRight);
			WheelRearLeftView.Initialize(_chassisModel.WheelRearLeft);
		}
	}
}
