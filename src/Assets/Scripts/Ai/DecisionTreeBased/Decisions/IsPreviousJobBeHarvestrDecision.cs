/*
 * Matches on PreviousJob's type name. During ChooseNextJob that is the job before the one now
 * finishing, and on the first pick it is null, which gives false.
 */
using Ai.DecisionTreeBased.Base;

namespace Ai.DecisionTreeBased.Decisions
{
	public class IsPreviousJobBeHarvestrDecision : Decision
	{
		public override DecisionTreeNode MakeDecision()
		{
			var previousJob = ParentTree.Agent.PreviousJob;
			return previousJob != null && previousJob.Name.Contains("Harvest") ? TrueNode : FalseNode;
		}
	}
}
