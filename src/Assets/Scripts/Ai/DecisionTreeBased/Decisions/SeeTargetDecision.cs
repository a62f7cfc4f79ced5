/*
 * True when the brain's field of view has at least one detected target; a null list counts as
 * none.
 */
using Ai.DecisionTreeBased.Base;

namespace Ai.DecisionTreeBased.Decisions
{
	public class SeeTargetDecision : Decision
	{
		public override DecisionTreeNode MakeDecision()
		{
			return ParentTree.Agent.Brain.FieldOfView.DetectedTargetsList != null && ParentTree.Agent.Brain.FieldOfView.DetectedTargetsList.Count > 0 ? TrueNode : FalseNode;
		}
	}
}
