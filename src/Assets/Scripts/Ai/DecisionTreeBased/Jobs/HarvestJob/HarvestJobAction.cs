/*
 * Harvest step: it reads the parent HarvestJob's current tree point at start. It then plays the
 * melee attack animation facing that point for a random time. When it finishes, it makes the
 * parent move on to the next tree.
 */
using Ai.DecisionTreeBased.Base;
using Ai.SimpleNPC;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.HarvestJob
{
    public class HarvestJobAction : JobAction
    {
        private float _harvestTime;
        private float _harvestTimer;
        private Vector3 _currentTreePosition;
        private HarvestJob _parentJob;

        public override void OnStart(AiDecisionTreeAgent ai)
        {
            base.OnStart(ai);
            // The int overload excludes the maximum, giving a whole 5 to 14 seconds.
            _harvestTime = Random.Range(5, 15);
            // Cached here because OnFinish needs the same parent to call SwitchTree.
            _parentJob = ParentJob as HarvestJob;
            _currentTreePosition = _parentJob.CurrentTreePoint;
            ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.MeleeAttack);
        }

        public override void Act(AiDecisionTreeAgent ai)
        {
            _harvestTimer += Time.deltaTime;
            // Forward is reset every frame, so the NPC keeps facing the tree even if its own
            // position shifts.
            ai.Brain.Enemy.transform.forward = _currentTreePosition - ai.Brain.Enemy.transform.position;
            base.Act(ai);
        }

        public override bool CheckFinish(AiDecisionTreeAgent ai)
        {
            if (_harvestTimer >= _harvestTime)
            {
                _harvestTimer = 0;
                return true;
            }

            return false;
        }

        public override void OnFinish(AiDecisionTreeAgent ai)
        {
            // Advances the parent's tree queue before the base finish runs. With no points left,
            // this flags the whole job to finish.
            _parentJob.SwitchTree();
            base.OnFinish(ai);
        }
    }
}
