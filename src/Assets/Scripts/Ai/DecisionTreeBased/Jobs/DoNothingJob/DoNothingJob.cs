/*
 * Idle job made of one DoNothingJobAction. When it starts for a dead enemy, the death animation is
 * played once.
 */
using Ai.DecisionTreeBased.Base;
using Ai.SimpleNPC;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.DoNothingJob
{
    public class DoNothingJob : Job
    {
        public DoNothingJob(AiDecisionTreeAgent agent) : base(agent)
        {
            JobSteps.Add(new DoNothingJobAction {ParentJob = this});
            ResetActionsQueue();
        }

        private bool _deathWasPlayed;

        public override void OnStart(AiDecisionTreeAgent ai)
        {
            if (ai.Brain.Enemy.IsDead)
            {
                // _deathWasPlayed lives on the job instance, so later starts of the same job do
                // not replay the animation.
                if (!_deathWasPlayed)
                {
                    ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.Death);
                    _deathWasPlayed = true;
                }
                return;
            }
        }
    }
}
