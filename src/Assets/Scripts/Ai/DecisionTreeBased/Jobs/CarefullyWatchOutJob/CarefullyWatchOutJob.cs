/*
 * Two-step job: approach the player carefully, then watch them. The enemy's NeedUpdateWorry flag
 * is held false while the job runs and set back to true when it finishes.
 */
using Ai.DecisionTreeBased.Base;

namespace Ai.DecisionTreeBased.Jobs.CarefullyWatchOutJob
{
    public class CarefullyWatchOutJob : Job
    {
        public CarefullyWatchOutJob(AiDecisionTreeAgent agent) : base(agent)
        {
            JobSteps.Add(new CarefullyGoToPlayerJobAction {ParentJob = this});
            JobSteps.Add(new CarefullyWatchOnPlayerJobAction {ParentJob = this});
            // Runs after both steps are added, so the queue is rebuilt with them in order.
            ResetActionsQueue();
        }

        public override void OnStart(AiDecisionTreeAgent ai)
        {
            base.OnStart(ai);
            ai.Brain.Enemy.NeedUpdateWorry = false;
        }

        public override void OnFinish(AiDecisionTreeAgent ai, bool finishByReaction = false)
        {
            base.OnFinish(ai, finishByReaction);
            ai.Brain.Enemy.NeedUpdateWorry = true;
        }
    }
}
