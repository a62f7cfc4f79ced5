namespace Ai.DecisionTreeBased.Jobs.AttackPlayerJob
{
    /// <summary>
    /// How a chasing NPC gets past what stands in front of it.
    /// </summary>
    public enum OvercomeObstacleDecision
    {
        GoForward,
        NeedJump,
        Bypass
    }
}
