/*
 * Base for two-way nodes: subclasses override MakeDecision to return TrueNode or FalseNode, and
 * they reach the agent through ParentTree.
 */
namespace Ai.DecisionTreeBased.Base
{
	public class Decision : DecisionTreeNode
	{
		public DecisionTreeNode TrueNode{ get; set; }
		public DecisionTreeNode FalseNode { get; set; }
		public BaseDecisionTree ParentTree { get; set; }

		public virtual Job GetBranch()
		{
			return null;
		}
	}
}
