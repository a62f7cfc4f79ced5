namespace Controllers.Mechanics.HouseElevator
{
    /// <summary>
    /// Buttons of the elevator cabin
    /// </summary>
    public enum HouseElevatorButtonType
    {
        /// <summary>
        /// Values are 0, 1, 2 in declaration order; reordering changes them.
        /// </summary>
        Up,
        Down,
        Stop
    }
}
