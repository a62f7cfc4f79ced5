/*
 * Three states a decision-tree job can be in: free, processing, paused.
 */
namespace Ai.DecisionTreeBased.Base
{
    public enum JobStatus
    {
        Free,
        Process,
        Pause
    }
}
