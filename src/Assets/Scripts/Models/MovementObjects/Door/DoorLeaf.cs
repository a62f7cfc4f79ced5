/*
 * A door leaf moves to its first linked waypoint when opened and to its second when closed.
 */
namespace Models.MovementObjects.Door
{
    public class DoorLeaf : MovingObject
    {
        public DoorLeaf()
        {

        }

        public void ChangeState(bool isOpened)
        {
            MoveTo(LinkedWayPoints[(isOpened ? 0 : 1)]);
        }
    }
}
