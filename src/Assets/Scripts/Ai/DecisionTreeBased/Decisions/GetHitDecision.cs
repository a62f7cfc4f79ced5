/*
 * Takes the true branch for either hit stimulus. The node must sit in a ReactionsDecisionTree,
 * because the cast gives null otherwise and reading CurrentStimulus would then throw.
 */
using Ai.DecisionTreeBased.Base;
using Ai.DecisionTreeBased.DecisionTrees;

namespace Ai.DecisionTreeBased.Decisions
{
	public class GetHitDecision : Decision
	{
		public override DecisionTreeNode MakeDecision()
		{
			var tree = ParentTree as ReactionsDecisionTree;
			var stimul = tree.CurrentStimulus;
			if (stimul == AiStimulus.GotHitWithMeleeWeapon || stimul == AiStimulus.GotHitWithRifle)
				return TrueNode;

			return FalseNode;
		}
	}
}
