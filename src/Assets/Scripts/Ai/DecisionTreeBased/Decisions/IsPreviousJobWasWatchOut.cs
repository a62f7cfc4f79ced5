/*
 * Reads CurrentJob, which during ChooseNextJob is the job that just finished, and checks its type
 * name for WatchOut.
 */
using Ai.DecisionTreeBased.Base;

namespace Ai.DecisionTreeBased.Decisions
{
	public class IsPreviousJobWasWatchOut : Decision
	{
		public override DecisionTreeNode MakeDecision()
		{
			return ParentTree.Agent.CurrentJob.Name.Contains("WatchOut") ? TrueNode : FalseNode;
		}
	}
}
