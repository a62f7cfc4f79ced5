/*
 * Opens or closes the door on activation by passing the current ActivatedState to every leaf in
 * DoorLeaves.
 */
using UnityEngine;
using Assets.Scripts.Models.MovementObjects;

namespace Assets.Scripts.Models.MovementObjects.Door
{
	public class Door : BaseActivatedObject
	{
		public DoorLeaf[] DoorLeaves;

		protected override void OnActivate(BaseActivator activator = null)
		{
			foreach (var doorLeaf in DoorLeaves)
			{
				doorLeaf.ChangeState(ActivatedState);
			}
		}
	}
}
