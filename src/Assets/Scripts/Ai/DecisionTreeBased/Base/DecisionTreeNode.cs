/*
 * Common base of decisions and jobs; a Job returns itself from MakeDecision, which is what ends a
 * tree walk.
 */
namespace Ai.DecisionTreeBased.Base
{
	public class DecisionTreeNode
	{
		public virtual DecisionTreeNode MakeDecision()
		{
			return null;
		}
	}
}
