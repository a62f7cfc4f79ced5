/*
 * Treats HP at or below zero as dead and takes the true branch.
 */
using Ai.DecisionTreeBased.Base;

namespace Ai.DecisionTreeBased.Decisions
{
	public class IsDeadDecision : Decision
	{

		public override DecisionTreeNode MakeDecision()
		{
			return ParentTree.Agent.Brain.Enemy.GetCurrentHp() <= 0.0f ? TrueNode : FalseNode;
		}
	}
}
