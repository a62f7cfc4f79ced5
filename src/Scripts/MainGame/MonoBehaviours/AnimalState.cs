/// <summary>
/// What an Animal is doing: standing, walking to its next point, or running away in fear.
/// </summary>
public enum AnimalState
{
    Idle,
    Walk,
    Run
}
