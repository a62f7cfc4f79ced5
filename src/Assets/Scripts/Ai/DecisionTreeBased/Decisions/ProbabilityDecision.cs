/*
 * Chance is a percentage. Random.Range(0, 100) yields 0 to 99, and rolls up to Chance take the
 * true branch, so Chance 50 passes 51 of 100 rolls.
 */
using Ai.DecisionTreeBased.Base;
using UnityEngine;

namespace Ai.DecisionTreeBased.Decisions
{
	public class ProbabilityDecision : Decision
	{
		public float Chance { get; set; }

		public override DecisionTreeNode MakeDecision()
		{
			if (Chance == 0.0f)
			{
				Debug.LogWarning("<color=orange>AI Warning:</color> ProbabilityChanceDecision is ZERO");
			}
			return Random.Range(0, 100) <= Chance ? TrueNode : FalseNode;
		}
	}
}
