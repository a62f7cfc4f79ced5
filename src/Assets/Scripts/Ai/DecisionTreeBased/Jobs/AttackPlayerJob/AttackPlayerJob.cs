/*
 * Chases the player, then attacks. If the chase step force-finishes the job, the attack step is
 * skipped and the job ends.
 */
using Ai.DecisionTreeBased.Base;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.AttackPlayerJob
{
	public class AttackPlayerJob : Job
	{
		public AttackPlayerJob(AiDecisionTreeAgent agent) : base(agent)
		{
			JobSteps.Add(new ChasePlayerJobAction {ParentJob = this});
			JobSteps.Add(new AttackPlayerJobAction {ParentJob = this});

			ResetActionsQueue();
		}
	}
}
