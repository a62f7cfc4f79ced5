/*
 * The tree the agent uses for reactions; DoReaction sets CurrentStimulus before each walk so that
 * nodes such as GetHitDecision can read it.
 */
using Ai.DecisionTreeBased.Base;

namespace Ai.DecisionTreeBased.DecisionTrees
{
	public class ReactionsDecisionTree : BaseDecisionTree
	{
		#region Public fileds and properties

		public AiStimulus CurrentStimulus;

		#endregion

		#region Constructors

		public ReactionsDecisionTree(AiDecisionTreeAgent agent) : base(agent)
		{
		}

		#endregion
	}
}
