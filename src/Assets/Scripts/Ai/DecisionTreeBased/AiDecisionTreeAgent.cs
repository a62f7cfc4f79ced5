/*
 * Drives one AI character with two decision trees built once in Initialize: the job tree picks the
 * next job whenever a job finishes, and the reactions tree runs when a stimulus such as a hit
 * arrives and can cut the running job short. Initialize must run before StartAgent, which picks
 * the first job; until then Update does nothing. Each frame the current job runs its active
 * action, and a job whose last action ends calls ChooseNextJob itself. Tree nodes and jobs are
 * created once and reused each time they are chosen.
 */
using Ai.DecisionTreeBased.Base;
using Ai.DecisionTreeBased.DecisionTrees;
using Ai.DecisionTreeBased.Decisions;
using Ai.DecisionTreeBased.Jobs.AttackPlayerJob;
using Ai.DecisionTreeBased.Jobs.CarefullyWatchOutJob;
using Ai.DecisionTreeBased.Jobs.DoNothingJob;
using Ai.DecisionTreeBased.Jobs.HarvestJob;
using Ai.DecisionTreeBased.Jobs.PatrolJob;
using Ai.DecisionTreeBased.Jobs.RegroupJob;
using Ai.DecisionTreeBased.Jobs.RunAwayJob;
using Ai.SimpleNPC;
using Controllers;
using Controllers.World;
using UnityEngine;

namespace Ai.DecisionTreeBased
{
	public class AiDecisionTreeAgent : MonoBehaviour
	{
		public int ReactionsDecisionsCount;
		public int JobDecisionsCount;
		public string CurrentJobName;
		public string CurrentJobAction;

		[HideInInspector]
		public DummyAi Brain;

		public Job CurrentJob;
		public Job PausedJob;
		public Job PreviousJob;
		public JobDecisionTree JobDecisionTree;
		public ReactionsDecisionTree ReactionsDecisionTree;

		private GameManager _gameManager;

		private bool _initialized;

		/// <summary>
		/// Brain is assigned before the trees are built because CreateJobDecisionTree reads
		/// Brain.PatrolWaypoints; _initialized is set last so Update stays idle until both trees
		/// exist.
		/// </summary>
		public void Initialize(GameManager gameManager, DummyAi enemy)
		{
			_gameManager = gameManager;
			Brain = enemy;

			ConfigureReactions();
			CreateJobDecisionTree();
			CreateReactionsDecisionTree();

			_initialized = true;
		}

		public void StartAgent()
		{
			ChooseNextJob();
		}

		/// <summary>
		/// The old job is finished with finishByReaction true, so Job.OnFinish resets it without
		/// calling ChooseNextJob, and the reaction's job then replaces it, leaving the interrupted
		/// job in PreviousJob.
		/// </summary>
		public void DoReaction(AiStimulus stimul)
		{
			ReactionsDecisionTree.CurrentStimulus = stimul;
			var decision = ReactionsDecisionTree.MakeDecision();
			if (decision != null)
			{
				var newJob = decision as Job;
				ReactionsDecisionsCount++;
				if (newJob != null)
				{
					newJob.ByReaction = true;
					CurrentJob.OnFinish(this, true);
					SetNewJob(newJob);
				}
			}
		}

		/// <summary>
		/// Decisions are evaluated before this runs, so during a decision CurrentJob is still the
		/// finishing job and PreviousJob is the one before it.
		/// </summary>
		public void SetNewJob(Job newJob)
		{
			PreviousJob = CurrentJob;
			newJob.OnStart(this);
			CurrentJob = newJob;
		}

		public void ChooseNextJob()
		{
			JobDecisionsCount++;
			var decision = JobDecisionTree.MakeDecision();
			var newJob = decision as Job;
			SetNewJob(newJob);
		}

		/// <summary>
		/// Setting Pause makes Job.Update skip Process, which freezes the current action;
		/// CurrentJob itself is left unchanged.
		/// </summary>
		public void PauseCurrentJob()
		{
			CurrentJob.Status = JobStatus.Pause;
			PausedJob = CurrentJob;
		}

		public void ResumePausedJob()
		{
			if (PausedJob != null)
			{
				PausedJob.Status = JobStatus.Process;
				CurrentJob = PausedJob;
				PausedJob = null;
			}
		}

		// ReSharper disable once UnusedMember.Local
		private void Update()
		{
			if (!_initialized) return;
			if (!Brain.Enemy.IsDead && !Brain.Enemy.Player.GlobalPlayer.PlayerStatsController.LiveStats.IsDead && !Brain.Enemy.RagdollHelper.ragdolled)
			{
				CurrentJob.Update(this);
				CurrentJobName = CurrentJob.Name;
			}
		}

		private void OnDrawGizmos()
		{
			if (Application.isPlaying)
			{
				CurrentJob.DrawGizmos(this);
			}
		}

		/// <summary>
		/// Dead leads to DoNothing. Worried and seeing a target: HP under 50 runs away; otherwise,
		/// if the finishing job is a watch-out job, a roll picks run away or attack; if not,
		/// attack. Worried without a target patrols. Not worried: inside harvest hours it harvests
		/// unless the job before the finishing one was a harvest, in which case it patrols; outside
		/// those hours it patrols.
		/// </summary>
		protected virtual void CreateJobDecisionTree()
		{
			JobDecisionTree = new JobDecisionTree(this);
			JobDecisionTree.Root = new IsDeadDecision
			{
				ParentTree = JobDecisionTree,
				TrueNode = new DoNothingJob(this),
				FalseNode = new ImWorriedDecision
				{
					ParentTree = JobDecisionTree,
					TrueNode = new SeeTargetDecision
					{
						ParentTree = JobDecisionTree,
						TrueNode = new HealthLessThanHalfDecision
						{
							ParentTree = JobDecisionTree,
							TrueNode = new RunAwayJob(this),
							FalseNode = new IsPreviousJobWasWatchOut
							{
								ParentTree = JobDecisionTree,
								TrueNode = new ProbabilityDecision
								{
									ParentTree = JobDecisionTree,
									Chance = 50,
									TrueNode = new RunAwayJob(this),
									FalseNode = new AttackPlayerJob(this)
								},
								FalseNode = new AttackPlayerJob(this)
							}
						},
						FalseNode = new PatrolJob(Brain.PatrolWaypoints, this)
					},
					FalseNode = new IsTimeForHarvestDecision
					{
						ParentTree = JobDecisionTree,
						TrueNode = new IsPreviousJobBeHarvestrDecision
						{
							ParentTree = JobDecisionTree,
							TrueNode = new PatrolJob(Brain.PatrolWaypoints, this),
							FalseNode = new HarvestJob(this)
						},
						FalseNode = new PatrolJob(Brain.PatrolWaypoints, this)
					}
				}
			};
		}

		private void ConfigureReactions()
		{
			Brain.OnHit += OnHit;
		}

		/// <summary>
		/// A weapon with both property sets initialized triggers both reactions, melee first, so
		/// the rifle reaction's job is the one left running.
		/// </summary>
		private void OnHit(Models.Items.ItemBase itemBase, float f)
		{
			if (itemBase.Weapon.HandyToolsProperties.Initialized)
			{
				DoReaction(AiStimulus.GotHitWithMeleeWeapon);
			}
			if (itemBase.Weapon.FireWeaponsProperties.Initialized)
			{
				DoReaction(AiStimulus.GotHitWithRifle);
			}
		}

		/// <summary>
		/// Dead leads to DoNothing. On a hit, a worried NPC runs away under 50 HP and otherwise
		/// rolls Chance 70 (true on 71 of 100 rolls) for Regroup over Attack, while an NPC that is
		/// not worried runs away. For other stimuli an NPC already running away keeps running;
		/// otherwise Chance 20 picks Attack over CarefullyWatchOut.
		/// </summary>
		protected virtual void CreateReactionsDecisionTree()
		{
			ReactionsDecisionTree = new ReactionsDecisionTree(this);
			ReactionsDecisionTree.Root = new IsDeadDecision
			{
				ParentTree = ReactionsDecisionTree,
				TrueNode = new DoNothingJob(this),
				FalseNode = new GetHitDecision
				{
					ParentTree = ReactionsDecisionTree,
					TrueNode = new ImWorriedDecision
					{
						ParentTree = ReactionsDecisionTree,
						TrueNode = new HealthLessThanHalfDecision
						{
							ParentTree = ReactionsDecisionTree,
							TrueNode = new RunAwayJob(this),
							FalseNode = new ProbabilityDecision
							{
								ParentTree = ReactionsDecisionTree,
								Chance = 70.0f,
								TrueNode = new RegroupJob(this),
								FalseNode = new AttackPlayerJob(this)
							}
						},
						FalseNode = new RunAwayJob(this)
					},
					FalseNode = new IsCurrentJobRunAwayDecision
					{
						ParentTree = ReactionsDecisionTree,
						TrueNode = new RunAwayJob(this),
						FalseNode = new ProbabilityDecision
						{
							ParentTree = ReactionsDecisionTree,
							Chance = 20.0f,
							TrueNode = new AttackPlayerJob(this),
							FalseNode = new CarefullyWatchOutJob(this)
						}
					}
				}
			};
		}
	}
}
