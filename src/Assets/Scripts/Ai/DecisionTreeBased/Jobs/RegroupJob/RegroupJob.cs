/*
 * Single-step job running a ChangePositionJobAction. It starts from a fresh JobSteps list with
 * status Free before queuing the step.
 */
using System.Collections.Generic;
using Ai.DecisionTreeBased.Base;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.RegroupJob
{
    public class RegroupJob :Job
    {
        public RegroupJob(AiDecisionTreeAgent agent) : base(agent)
        {
            JobSteps = new List<JobAction>();
            Status = JobStatus.Free;
            JobSteps.Add(new ChangePositionJobAction {ParentJob = this});
            ResetActionsQueue();
        }
    }
}
