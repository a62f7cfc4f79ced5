/*
 * Patrols a list of waypoints by running six GoToPointJobAction steps, each aimed at the next
 * waypoint, while counting the time spent patrolling. OnStart picks a random patrol duration and
 * points the first step at waypoint 0. OnSwitchStep then gives each following step the next
 * waypoint, wrapping back to the start.
 */
using System.Collections.Generic;
using Ai.DecisionTreeBased.Base;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.PatrolJob
{
    public class PatrolJob : Job
    {
        public List<Vector3> WaypointsList;
        public int CurrentWayPoint;
        public float PatrolTime;
        public float PatrolTimer;

        public PatrolJob(List<Vector3> waypoints, AiDecisionTreeAgent agent) : base (agent)
        {
            JobSteps = new List<JobAction>();
            Status = JobStatus.Free;
            WaypointsList = waypoints;
            JobSteps.Add(new GoToPointJobAction {ParentJob = this});
            JobSteps.Add(new GoToPointJobAction {ParentJob = this});
            JobSteps.Add(new GoToPointJobAction {ParentJob = this});
            JobSteps.Add(new GoToPointJobAction {ParentJob = this});
            JobSteps.Add(new GoToPointJobAction {ParentJob = this});
            JobSteps.Add(new GoToPointJobAction {ParentJob = this});
            ResetActionsQueue();
        }

        protected override void OnSwitchStep(JobAction nextAction)
        {
            // With three waypoints, the first step goes to index 0 and the five later steps get
            // indices 1, 2, 0, 1, 2.
            CurrentWayPoint++;
            if (CurrentWayPoint >= WaypointsList.Count)
            {
                CurrentWayPoint = 0;
            }

            nextAction.ActionTarget = WaypointsList[CurrentWayPoint];
        }

        public override void OnStart(AiDecisionTreeAgent ai)
        {
            CurrentWayPoint = 0;
            // Integer Random.Range excludes the upper bound, giving 40 to 179 seconds.
            PatrolTime = Random.Range(40, 180);
            PatrolTimer = 0f;
            // The first step is never passed through OnSwitchStep, so its target is set here.
            JobSteps[0].ActionTarget = WaypointsList[0];
            base.OnStart(ai);
        }

        public override void Process(AiDecisionTreeAgent ai)
        {
            PatrolTimer += Time.deltaTime;
            base.Process(ai);
        }

        public override void OnFinish(AiDecisionTreeAgent ai, bool byReaction = false)
        {
            CurrentWayPoint = 0;
            base.OnFinish(ai, byReaction);
        }
    }
}
