/*
 * Makes the NPC run toward a random point for 1.5 seconds, then finishes. The point uses
 * whole-number offsets from -10 to 9 on x and z and is fixed at start. The direction to it is
 * recomputed from the current position every frame.
 */
using Ai.DecisionTreeBased.Base;
using Ai.SimpleNPC;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.RegroupJob
{
    public class ChangePositionJobAction : JobAction
    {
        private float _time;
        private float _timer = 1.5f;
        private Vector3 _direction;

        public override void OnStart(AiDecisionTreeAgent ai)
        {
            base.OnStart(ai);
            _direction = ai.gameObject.transform.position +
                         new Vector3(Random.Range(-10,10), 0, Random.Range(-10, 10));
            ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.Run);
        }

        public override void Act(AiDecisionTreeAgent ai)
        {
            _time += Time.deltaTime;
            ai.Brain.Enemy.Move(_direction - ai.gameObject.transform.position);
            base.Act(ai);
        }

        public override bool CheckFinish(AiDecisionTreeAgent ai)
        {
            if (_time >= _timer)
            {
                // Resetting the elapsed time lets this instance run again from zero.
                _time = 0;
                return true;
            }

            return false;
        }
    }
}
