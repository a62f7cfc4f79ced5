/*
 * One step of a job. The job calls Act each frame while it runs; Act ends the step once
 * CheckFinish holds, and OnFinish hands control back to ParentJob.SwitchStep, so ParentJob must be
 * set.
 */
namespace Ai.DecisionTreeBased.Base
{
	public class JobAction
	{
		public string Name { get; set; }

		public Job ParentJob { get; set; }

		public object ActionTarget { get; set; }

		public string AnimationState { get; set; }

		public virtual void OnStart(AiDecisionTreeAgent ai)
		{
			Name = GetType().Name;
		}

		public virtual bool CheckFinish(AiDecisionTreeAgent ai)
		{
			return false;
		}

		public virtual void Act(AiDecisionTreeAgent ai)
		{
			if (CheckFinish(ai))
			{
				OnFinish(ai);
			}
		}

		public virtual void OnFinish(AiDecisionTreeAgent ai)
		{
			ParentJob.SwitchStep(ai);
		}

		public virtual void DrawGizmos(AiDecisionTreeAgent aiDecisionTreeAgent)
		{
		}
	}
}
