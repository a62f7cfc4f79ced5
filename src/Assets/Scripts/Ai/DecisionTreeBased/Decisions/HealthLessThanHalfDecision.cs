/*
 * Takes the true branch when the NPC's current HP is below a fixed 50: 49.9 gives true and 50
 * gives false.
 */
using Ai.DecisionTreeBased.Base;

namespace Ai.DecisionTreeBased.Decisions
{
	public class HealthLessThanHalfDecision : Decision
	{
		public override DecisionTreeNode MakeDecision()
		{
			return ParentTree.Agent.Brain.Enemy.GetCurrentHp() >= 50.0f ? FalseNode : TrueNode;
		}
	}
}
