/*
 * Harvest job: one tree-finding step, then five pairs of go-to-point and harvest steps. TreePoints
 * queues target positions. Each harvest step calls SwitchTree when it finishes, which moves the
 * next point into CurrentTreePoint or, once the queue is empty, sets ForceFinishJob.
 */
using System.Collections.Generic;
using Ai.DecisionTreeBased.Base;
using Ai.Pathfinder;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.HarvestJob
{
    public class HarvestJob : Job
    {
        /// <summary>
        /// This sets both the queue's initial capacity and the number of go-to/harvest pairs added
        /// below.
        /// </summary>
        public const int TreesCount = 5;
        public Queue<Vector3> TreePoints = new Queue<Vector3>(TreesCount);

        public HarvestJob(AiDecisionTreeAgent agent) : base(agent)
        {
            JobSteps.Add(new FindTreesJobAction {ParentJob = this});
            for (int i = 0; i < TreesCount; i++)
            {
                JobSteps.Add(new GotoPointWithPathFinderJobAction {ParentJob = this});
                JobSteps.Add(new HarvestJobAction {ParentJob = this});
            }
            ResetActionsQueue();
        }

        public Vector3 CurrentTreePoint { get; set; }

        public void SwitchTree()
        {
            if (TreePoints.Count == 0)
            {
                ForceFinishJob = true;
            }
            else
            {
                CurrentTreePoint = TreePoints.Dequeue();
                return;
            }
        }

        public override void OnFinish(AiDecisionTreeAgent ai, bool byReaction = false)
        {
            // Leftover points are dropped so the next run of the job starts with an empty queue.
            TreePoints.Clear();
            base.OnFinish(ai, false);
        }
    }
}
