/*
 * Starts its MovingObject when activated into the on state and stops it otherwise; OnInit caches
 * the required MovingObject component.
 */
using Assets.Scripts.Models.MovementObjects;
using UnityEngine;

namespace Assets.Scripts.Models.MovementObjects
{
	[RequireComponent(typeof (MovingObject))]
	public class Platform : BaseActivatedObject
	{
		private MovingObject _movingObject;

		protected override void OnActivate(BaseActivator activator = null)
		{
			if (ActivatedState)
			{
				_movingObject.StartMoving();
			}
			else
			{
				_movingObject.StopMoving();
			}
		}

		protected override void OnInit()
		{
			_movingObject = GetComponent<MovingObject>();
		}
	}
}
