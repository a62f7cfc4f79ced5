/*
 * Trigger volume for a car's exit point: entering or staying sets a flag that some collider is
 * inside, leaving clears it, and CanExit returns true.
 */
using UnityEngine;

namespace Controllers.World.Technics
{
	public class CarExitPointChecker : MonoBehaviour
	{
		private bool _otherColliderInside;
		
		public bool CanExit()
		{
			return true;
		}
		
		private void OnTriggerStay(Collider other)
		{
			_otherColliderInside = true;
		}
		
		private void OnTriggerEnter(Collider other)
		{
			_otherColliderInside = true;
		}
		
		private void OnTriggerExit(Collider other)
		{
			_otherColliderInside = false;
		}
	}
}
