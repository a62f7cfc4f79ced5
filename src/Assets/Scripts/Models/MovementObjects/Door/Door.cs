/*
 * Activating the door sends every leaf to its open or closed waypoint, according to the activated
 * state.
 */
namespace Models.MovementObjects.Door
{
    public class Door : BaseActivatedObject
    {
        public DoorLeaf[] DoorLeaves;

        public Door()
        {

        }

        protected override void OnActivate(BaseActivator activator = null)
        {
            foreach (var doorLeaf in DoorLeaves)
            {
                doorLeaf.ChangeState(ActivatedState);
            }
        }
    }
}
