/*
 * Step that plays the idle animation, adds frame time in Act, and reports finished once a random 5
 * to 9 whole seconds have passed.
 */
using Ai.DecisionTreeBased.Base;
using Ai.SimpleNPC;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.DoNothingJob
{
    public class DoNothingJobAction : JobAction
    {
        private float _time;
        private float _timer;

        public override void OnStart(AiDecisionTreeAgent ai)
        {
            base.OnStart(ai);
            _time = Random.Range(5, 10);
            ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.Idle);
        }

        public override void Act(AiDecisionTreeAgent ai)
        {
            _timer += Time.deltaTime;
            base.Act(ai);
        }

        public override bool CheckFinish(AiDecisionTreeAgent ai)
        {
            if (_timer >= _time)
            {
                // Resetting on finish lets the same instance count from zero when it runs again.
                _timer = 0;
                return true;
            }

            return false;
        }
    }
}
