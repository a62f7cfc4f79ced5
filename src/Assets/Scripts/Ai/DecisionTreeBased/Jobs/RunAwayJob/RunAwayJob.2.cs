/*
 * Gives a run-away behaviour as a job of two steps: a path-finding action, then an action that
 * walks along that path. The job's public CurrentPath is the state both steps share, and it is
 * cleared when the job finishes.
 */
using System.Collections;
using Assets.Scripts.Ai.DecisionTreeBased.Base;
using UnityEngine;

namespace Assets.Scripts.Ai.DecisionTreeBased.Jobs.RunAwayJob
{
    public class RunAwayJob : Job
    {
        public ArrayList CurrentPath;
        public RunAwayJob(AiDecisionTreeAgent agent) : base(agent)
        {
            JobSteps = new System.Collections.Generic.List<JobAction>();
            Status = JobStatus.Free;
            JobSteps.Add(new FindPathJobAction {ParentJob = this});
            // Added second because this action reads CurrentPath in its OnStart.
            JobSteps.Add(new RunWithPathJobAction {ParentJob = this});
            ResetActionsQueue();
        }

        public override void OnFinish(AiDecisionTreeAgent ai, bool finishByReaction = false)
        {
            base.OnFinish(ai, finishByReaction);
            // Runs after the base finish logic, so a later run does not start with the old path.
            CurrentPath = null;
        }
    }
}
