/*
 * True when the current job's type name contains RunAway, since Job.Name is the type name;
 * CurrentJob must not be null.
 */
using Ai.DecisionTreeBased.Base;

namespace Ai.DecisionTreeBased.Decisions
{
	public class IsCurrentJobRunAwayDecision : Decision
	{
		public override DecisionTreeNode MakeDecision()
		{
			return ParentTree.Agent.CurrentJob.Name.Contains("RunAway") ? TrueNode : FalseNode;
		}
	}
}
