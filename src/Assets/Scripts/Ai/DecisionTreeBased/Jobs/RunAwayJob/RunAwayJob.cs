/*
 * Flee job in two steps: find a path, then run along it. CurrentPath carries the path between the
 * steps. It is set to null after the base finish runs.
 */
using System.Collections;
using System.Collections.Generic;
using Ai.DecisionTreeBased.Base;
using Ai.SimpleNPC;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.RunAwayJob
{
    public class RunAwayJob : Job
    {
        public ArrayList CurrentPath;
        
        public RunAwayJob(AiDecisionTreeAgent agent) : base(agent)
        {
            JobSteps = new List<JobAction>();
            Status = JobStatus.Free;
            JobSteps.Add(new FindPathJobAction {ParentJob = this});
            JobSteps.Add(new RunWithPathJobAction {ParentJob = this});
            ResetActionsQueue();
        }

        public override void OnFinish(AiDecisionTreeAgent ai, bool finishByReaction = false)
        {
            base.OnFinish(ai, finishByReaction);
            CurrentPath = null;
        }
    }
}
