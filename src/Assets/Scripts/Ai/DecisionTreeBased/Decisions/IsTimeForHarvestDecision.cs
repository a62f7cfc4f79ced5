/*
 * True during game hours 6–8, 10–12, 14–16 and 18–20, ends included, read from GameTimeController;
 * 9 or 13 give false and 12 gives true.
 */
using Ai.DecisionTreeBased.Base;
using Controllers;
using Controllers.World;
using UnityEngine;

namespace Ai.DecisionTreeBased.Decisions
{
	public class IsTimeForHarvestDecision : Decision
	{
		public override DecisionTreeNode MakeDecision()
		{
			int currentHours = GameTimeController.Instance.Hours;
			if ((currentHours >= 06 && currentHours <= 8) ||
				(currentHours >= 10 && currentHours <= 12) ||
				(currentHours >= 14 && currentHours <= 16) ||
				(currentHours >= 18 && currentHours <= 20))
			{
				return TrueNode;
			}
			return FalseNode;
		}
	}
}
