/*
 * Motion states of the house elevator, used as they are named.
 */
namespace Controllers.Mechanics.HouseElevator
{
    public enum HouseElevatorState
    {
        Stop,
        MovingUp,
        MovingDown,
        MovingToFloor,
        Stopping
    }
}
