/*
 * Walks a tree from Root, calling MakeDecision on each returned node until a Job comes back, since
 * a Job returns itself. Every Decision needs both branches set, because a null child would have
 * MakeDecision called on it.
 */
namespace Ai.DecisionTreeBased.Base
{
	public class BaseDecisionTree : DecisionTreeNode
	{
		public DecisionTreeNode Root;

		public AiDecisionTreeAgent Agent { get; set; }

		public BaseDecisionTree(AiDecisionTreeAgent agent)
		{
			Agent = agent;
		}

		public override DecisionTreeNode MakeDecision()
		{
			var decision = Root.MakeDecision();
			while (!(decision is Job))
			{
				decision = decision.MakeDecision();
			}
			return decision;
		}
	}
}
