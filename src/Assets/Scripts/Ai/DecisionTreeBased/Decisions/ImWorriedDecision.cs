/*
 * Branches on the Worry flag of the NPC behind the tree's agent.
 */
using Ai.DecisionTreeBased.Base;

namespace Ai.DecisionTreeBased.Decisions
{
	public class ImWorriedDecision : Decision
	{
		public override DecisionTreeNode MakeDecision()
		{
			return ParentTree.Agent.Brain.Enemy.Worry ? TrueNode : FalseNode;
		}
	}
}
