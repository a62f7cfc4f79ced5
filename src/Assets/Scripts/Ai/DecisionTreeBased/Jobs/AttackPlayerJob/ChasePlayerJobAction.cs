/*
 * The chase step works in two ways. Inside the field-of-view radius the NPC runs straight at the
 * player and jumps low obstacles. Outside it, the NPC follows a path from the brain's Pathfinder
 * and asks for a new one whenever a path runs out. Search results come back through the
 * OnPathFound handler registered in OnStart, and PathFindInProcess covers the wait. The step ends
 * normally within attack distance, or it force-finishes the job when the target is lost and the
 * NPC is not worried, or when no path can be found.
 */
using System.Collections;
using Ai.Base;
using Ai.DecisionTreeBased.Base;
using Ai.SimpleNPC;
using Controllers.Characters.PlayerControllers;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.AttackPlayerJob
{
	public class ChasePlayerJobAction : JobAction
	{
		public bool PathFindInProcess { get; set; }
		private ArrayList _path;
		private bool _shouldMoveOnPath;
		private bool _debug;
		private Vector3 _toPlayerDirection;
		private float _timeCounter;
		private float _currentTry;
		private float _maxTries;
		private bool _cantFindPath;

		private OvercomeObstacleDecision _obstacleDecision;
		private float _overcomeObstacleTimer;
		private float _overcomeObstacleTime = 3.0f;
		private bool _canJumpOverObstacle;

		/// <summary>
		/// The handlers are registered first so that a search started here already reports back. A
		/// search only starts when the player is beyond the view radius, since Act chases directly
		/// inside it.
		/// </summary>
		public override void OnStart(AiDecisionTreeAgent ai)
		{
			base.OnStart(ai);
			PlayerViewController targetPlayerController = ai.Brain.Enemy.Player;
			DummyAi botController = ai.Brain;
			SettingUpPathFinder(ai);
			float detectionRadiusSqr = botController.FieldOfView.ViewRadius * botController.FieldOfView.ViewRadius;
			if ((targetPlayerController.CachedTransform.position - botController.transform.position).sqrMagnitude > detectionRadiusSqr)
			{
				FindPathToTarget(botController, targetPlayerController.CachedTransform.position);
			}
			ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.Run);
			botController.Enemy.ChooseWeaponFromInventory(ai.Brain.Enemy.Player.PlayerEquipmentController.GetCurrentItemController().SelectedItem);
		}

		public override void Act(AiDecisionTreeAgent ai)
		{
			if (_debug)
			{
				ai.Brain.DrawPath(_path);
			}

			PlayerViewController targetPlayerController = ai.Brain.Enemy.Player;
			DummyAi botController = ai.Brain;
			_toPlayerDirection = targetPlayerController.CachedTransform.position - ai.Brain.transform.position;
			float distToPlayer = _toPlayerDirection.sqrMagnitude;
			float detectionRadiusSqr = botController.FieldOfView.ViewRadius * botController.FieldOfView.ViewRadius;
			// base.Act may finish this step here and switch to the next step or job, yet the
			// movement below still runs once this frame.
			base.Act(ai);
			// Inside the radius any path is dropped, so the branch below keeps moving straight
			// while a search is pending, or starts a new one.
			if (distToPlayer <= detectionRadiusSqr)
			{
				_shouldMoveOnPath = false;
				_obstacleDecision = CheckObstacle(ai);
				if (_obstacleDecision == OvercomeObstacleDecision.NeedJump)
				{
					ai.Brain.Enemy.Move(_toPlayerDirection, true);
					_obstacleDecision = OvercomeObstacleDecision.GoForward;
				}
				else
				{
					ai.Brain.Enemy.Move(_toPlayerDirection, false);
				}
			}
			if (_shouldMoveOnPath)
			{
				// A waypoint counts as reached within 1 unit (squared distance under 1); reaching
				// the last one starts a new search toward the player's current position.
				if (!NpcNearWaypoint(ai.Brain))
				{
					botController.Enemy.Move((Vector3) _path[0] - ai.Brain.transform.position, false);
				}
				else
				{
					_path.RemoveAt(0);
					if (_path.Count == 0)
					{
						FinishPath(ai);
					}
				}
			}
			else if (PathFindInProcess)
			{
				botController.Enemy.Move(_toPlayerDirection, false);
			}
			else
			{
				FindPathToTarget(ai.Brain, targetPlayerController.CachedTransform.position);
			}
		}

		/// <summary>
		/// Casts downward from CheckObstacleTransform. No hit, or a hit on a named walkable object,
		/// means go forward. A hit point up to JumpPower above the NPC's feet means jump, for
		/// example 0.8 above with JumpPower 1. Anything higher gives Bypass, which Act treats like
		/// going forward.
		/// </summary>
		private OvercomeObstacleDecision CheckObstacle(AiDecisionTreeAgent ai)
		{
			RaycastHit hitObstacle;
			if (Physics.Raycast(new Ray(ai.Brain.Enemy.CheckObstacleTransform.position, Vector3.down), out hitObstacle))
			{
				string nameOfObstacle = hitObstacle.transform.gameObject.name;
				if (nameOfObstacle == "MainIslandTerrain" || nameOfObstacle == "Player" || nameOfObstacle.Contains("Head") || nameOfObstacle.Contains("Ocean") || nameOfObstacle.Contains("Water"))
				{
					return OvercomeObstacleDecision.GoForward;
				}
				float distance = hitObstacle.point.y - ai.Brain.Enemy.transform.position.y;
				if (distance <= ai.Brain.Enemy.JumpPower)
				{
					return OvercomeObstacleDecision.NeedJump;
				}
				return OvercomeObstacleDecision.Bypass;
			}
			return OvercomeObstacleDecision.GoForward;
		}

		/// <summary>
		/// Both early exits set ForceFinishJob, so SwitchStep empties the queue and the job
		/// finishes instead of moving on to the attack.
		/// </summary>
		public override bool CheckFinish(AiDecisionTreeAgent aiDecisionTreeAgent)
		{
			if (_cantFindPath)
			{
				ParentJob.ForceFinishJob = true;
				return true;
			}
			if (aiDecisionTreeAgent.Brain.FieldOfView.DetectedTargetsList.Count == 0 && !aiDecisionTreeAgent.Brain.Enemy.Worry)
			{
				ParentJob.ForceFinishJob = true;
				return true;
			}
			return _toPlayerDirection.sqrMagnitude <= aiDecisionTreeAgent.Brain.Enemy.CurrentAttackSqrDistance;
		}

		/// <summary>
		/// Assigning null drops every subscriber, including the handlers SettingUpPathFinder added,
		/// so repeated runs of this reused action do not stack them.
		/// </summary>
		public override void OnFinish(AiDecisionTreeAgent ai)
		{
			ai.Brain.FindPathWithDelayAction = null;
			ai.Brain.Pathfinder.OnPathFound = null;
			ai.Brain.FindPathWithDelayAction = null;
			_cantFindPath = false;
			_currentTry = 0;
			base.OnFinish(ai);
		}

		private void FinishPath(AiDecisionTreeAgent aiDecisionTreeAgent)
		{
			FindPathToTarget(aiDecisionTreeAgent.Brain, aiDecisionTreeAgent.Brain.Enemy.Player.CachedTransform.position);
		}

		private bool NpcNearWaypoint(DummyAi npc)
		{
			return (npc.transform.position - (Vector3) _path[0]).sqrMagnitude < 1.0f;
		}

		private void SettingUpPathFinder(AiDecisionTreeAgent agent)
		{
			agent.Brain.FindPathWithDelayAction += FindPathToTarget;
			// On success, the processed node list becomes the path to follow. On failure, once
			// _currentTry reaches _maxTries the step is marked unreachable and the FindPath
			// coroutine is stopped; otherwise FindPathWithDelay(2.0f) is called, and
			// FindPathToTarget is registered on FindPathWithDelayAction just above.
			agent.Brain.Pathfinder.OnPathFound += pathFound =>
			                         {
				                         PathFindInProcess = false;
				                         if (pathFound)
				                         {
					                         agent.Brain.Pathfinder.Reset();
					                         _path = agent.Brain.Pathfinder.PostProcessNodeList(agent.Brain.Pathfinder.FirstNode);
					                         _shouldMoveOnPath = true;
				                         }
				                         else if (_currentTry >= _maxTries)
				                         {
					                         _cantFindPath = true;
					                         agent.Brain.StopCoroutine("FindPath");
				                         }
				                         else
				                         {
					                         agent.Brain.FindPathWithDelay(2.0f);
				                         }
			                         };
		}

		private void FindPathToTarget(BaseAiController npc, Vector3 targetPos)
		{
			PathFindInProcess = true;
			_shouldMoveOnPath = false;
			npc.Pathfinder.Reset();
			npc.Pathfinder.Target = targetPos;
			npc.Pathfinder.Start = npc.transform.position;
			npc.Pathfinder.FindPathToTarget();
		}
	}
}
