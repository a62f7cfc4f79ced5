namespace Controllers.World.Airplanes
{
    /// <summary>
    /// Axis around which a moving part of an airplane turns
    /// </summary>
    public enum MoveOnAxis
    {
        X,
        Y,
        Z
    }
}
