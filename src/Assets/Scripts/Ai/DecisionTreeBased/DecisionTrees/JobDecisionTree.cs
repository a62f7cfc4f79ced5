/*
 * The tree the agent uses to choose its next job; walking is inherited from BaseDecisionTree.
 */
using Ai.DecisionTreeBased.Base;

namespace Ai.DecisionTreeBased.DecisionTrees
{
	public class JobDecisionTree : BaseDecisionTree
	{
		#region Constructors

		public JobDecisionTree(AiDecisionTreeAgent agent) : base(agent)
		{
		}

		#endregion
	}
}
