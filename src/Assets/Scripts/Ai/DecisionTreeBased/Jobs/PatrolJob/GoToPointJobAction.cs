/*
 * Patrol step that moves the enemy toward ActionTarget every frame and finishes within 3 units of
 * it. It instead ends the whole patrol once the parent PatrolJob's timer reaches PatrolTime.
 */
using Ai.DecisionTreeBased.Base;
using Ai.SimpleNPC;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.PatrolJob
{
    public class GoToPointJobAction : JobAction
    {
        private Vector3 _moveDir;
        private float _standStillTimer;
        private PatrolJob _parentJob;
        private float _standStillTime = 4;

        public override bool CheckFinish(AiDecisionTreeAgent aiDecisionTreeAgent)
        {
            // The time limit is checked first, so it wins over arrival; the shared timer is reset
            // and the parent is forced to finish.
            if (_parentJob.PatrolTimer >= _parentJob.PatrolTime)
            {
                _parentJob.PatrolTimer = 0;
                _parentJob.ForceFinishJob = true;
                return true;
            }

            // Squared distance is compared against 9, so no square root is needed. For example, 2
            // units away gives 4 < 9, which counts as arrived.
            return _moveDir.sqrMagnitude < 3f * 3f;
        }

        public override void OnStart(AiDecisionTreeAgent ai)
        {
            base.OnStart(ai);
            _parentJob = (PatrolJob) ParentJob;
            ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.Walk);
        }

        public override void Act(AiDecisionTreeAgent ai)
        {
            // ActionTarget must hold a Vector3 for this cast.
            Vector3 tempActionTarget = (Vector3) ActionTarget;
            _moveDir = tempActionTarget - ai.Brain.Enemy.transform.position;

            if (ai.Brain.GameManager.DataManager.MainGameLogic.LevelManager.EnableDebug)
            {
            }

            ai.Brain.Enemy.Move(_moveDir);
            base.Act(ai);
        }
    }
}
