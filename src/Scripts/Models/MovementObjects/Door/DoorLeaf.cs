/*
 * Door leaf that moves to LinkedWayPoints[0] when opening and to LinkedWayPoints[1] when closing.
 */
using Assets.Scripts.Models.MovementObjects;
using UnityEngine;

namespace Assets.Scripts.Models.MovementObjects.Door
{
    public class DoorLeaf : MovingObject
    {
        public void ChangeState(bool isOpened)
        {
            MoveTo(LinkedWayPoints[isOpened ? 0 : 1]);
        }
    }
}
