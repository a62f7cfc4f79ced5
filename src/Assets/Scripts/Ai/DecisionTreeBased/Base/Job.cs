/*
 * A job is an ordered list of actions, JobSteps, which is copied into ActionsQueue on each reset.
 * OnStart dequeues and starts the first action. Each action calls SwitchStep when it is done,
 * which starts the next action or, once the queue is empty, finishes the job so the agent chooses
 * another. Subclass constructors fill JobSteps and must call ResetActionsQueue, because OnStart
 * reads ActionsQueue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ai.DecisionTreeBased.Base
{
	[Serializable]
	public class Job : DecisionTreeNode
	{
		public string Name;
		public JobStatus Status;
		public JobAction CurrentAction;

		protected List<JobAction> JobSteps;
		protected Queue<JobAction> ActionsQueue;
		protected AiDecisionTreeAgent Agent { get; private set; }

		/// <summary>
		/// An action sets this to drop the job's remaining steps at the next SwitchStep, so the job
		/// finishes at once.
		/// </summary>
		public bool ForceFinishJob;
		public bool ByReaction;

		public Job(AiDecisionTreeAgent agent)
		{
			Name = GetType().Name;
			Agent = agent;
			JobSteps = new List<JobAction>();
			Status = JobStatus.Free;
		}

		public virtual void OnStart(AiDecisionTreeAgent ai)
		{
			Status = JobStatus.Process;

			if (ActionsQueue.Count == 0)
			{
				ResetActionsQueue();
			}

			var nextAction = ActionsQueue.Dequeue();
			nextAction.Name = nextAction.GetType().Name;
			nextAction.OnStart(ai);
			CurrentAction = nextAction;
		}

		public virtual void Process(AiDecisionTreeAgent ai)
		{
			CurrentAction.Act(ai);
			ai.CurrentJobAction = CurrentAction.Name;
		}

		public virtual void OnFinish(AiDecisionTreeAgent ai, bool finishByReaction = false)
		{
			Status = JobStatus.Free;
			// Refilling the queue lets the tree reuse this same instance the next time it picks
			// the job.
			ResetActionsQueue();
			if (!finishByReaction)
			{
				if (!ai.Brain.Enemy.IsDead)
				{
					ai.ChooseNextJob();
				}
			}
		}

		public virtual void DrawGizmos(AiDecisionTreeAgent ai)
		{
			if (CurrentAction != null)
			{
				CurrentAction.DrawGizmos(ai);
			}
		}

		public void Update(AiDecisionTreeAgent aiDecisionTreeAgent)
		{
			if (Status == JobStatus.Process)
			{
				Process(aiDecisionTreeAgent);
			}
		}

		public override DecisionTreeNode MakeDecision()
		{
			return this;
		}

		public void AddActionToQueue(JobAction newAction)
		{
			ActionsQueue.Enqueue(newAction);
		}

		protected virtual void OnSwitchStep(JobAction nextAction)
		{
		}

		public void SwitchStep(AiDecisionTreeAgent ai)
		{
			if (ForceFinishJob)
			{
				ForceFinishJob = false;
				ActionsQueue.Clear();
			}
			if (ActionsQueue.Count > 0)
			{
				var nextAction = ActionsQueue.Dequeue();
				OnSwitchStep(nextAction);

				nextAction.OnStart(ai);
				CurrentAction = nextAction;
			}
			else
			{
				OnFinish(ai);
			}
		}

		protected void ResetActionsQueue()
		{
			if (ActionsQueue == null)
			{
				ActionsQueue = new Queue<JobAction>();
			}
			ActionsQueue.Clear();
			foreach (var jobStep in JobSteps)
			{
				ActionsQueue.Enqueue(jobStep);
			}
		}
	}
}
