/*
 * Fills the parent HarvestJob's tree queue with the closest trees found by the NPC, switches to
 * walking, and reports finished on the first check. On finish the parent job switches to its next
 * tree, so the queue must already be filled in OnStart before that call.
 */
using System.Collections.Generic;
using Ai.DecisionTreeBased.Base;
using Ai.SimpleNPC;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.HarvestJob
{
    public class FindTreesJobAction : JobAction
    {
        public List<Vector3> Trees;
        private HarvestJob _parentJob;

        public override void OnStart(AiDecisionTreeAgent ai)
        {
            base.OnStart(ai);
            _parentJob = ParentJob as HarvestJob;
            Trees = ai.Brain.Enemy.FindClosestTrees(HarvestJob.TreesCount);
            foreach (Vector3 tree in Trees)
                _parentJob.TreePoints.Enqueue(tree);
            ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.Walk);
        }

        public override bool CheckFinish(AiDecisionTreeAgent ai)
        {
            return true;
        }

        public override void OnFinish(AiDecisionTreeAgent ai)
        {
            _parentJob.SwitchTree();
            base.OnFinish(ai);
        }
    }
}
