/*
 * Moves the NPC toward the player at a walk for a random time, and can stop sooner. Act recomputes
 * the direction to the player every frame and stores it. CheckFinish uses that stored direction to
 * decide when to stop.
 */
using Ai.DecisionTreeBased.Base;
using Ai.SimpleNPC;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.CarefullyWatchOutJob
{
    public class CarefullyGoToPlayerJobAction : JobAction
    {
        private Vector3 _toPlayerDirection;
        private float _timer;
        private int _time;

        public override void OnStart(AiDecisionTreeAgent ai)
        {
            // Integer Random.Range excludes the upper bound, so the time limit is a whole number
            // from 15 to 29 seconds.
            _time = Random.Range(15, 30);
            base.OnStart(ai);
            ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.Walk);
        }

        public override void Act(AiDecisionTreeAgent ai)
        {
            // The direction is kept in a field because CheckFinish compares its squared length,
            // using the value from the last Act.
            _toPlayerDirection = ai.Brain.Enemy.Player.CachedTransform.position - ai.Brain.Enemy.transform.position;
            ai.Brain.Enemy.Move(_toPlayerDirection);
            _timer += Time.deltaTime;
            base.Act(ai);
        }

        public override bool CheckFinish(AiDecisionTreeAgent ai)
        {
            // Finishes when time runs out, when the squared distance is at most the ViewRadius
            // value, or when no target is detected at all.
            if ((_timer >= _time || _toPlayerDirection.sqrMagnitude <= ai.Brain.FieldOfView.ViewRadius ||
                 ai.Brain.FieldOfView.DetectedTargetsList.Count == 0))
            {
                // Resetting the timer lets this same instance time a fresh run when it is started
                // again.
                _timer = 0;
                return true;
            }

            return false;
        }
    }
}
