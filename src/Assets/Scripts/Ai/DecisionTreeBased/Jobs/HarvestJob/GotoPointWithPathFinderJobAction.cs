/*
 * Walks the NPC to the harvest job's current tree by requesting a path from the brain's pathfinder
 * and following its waypoints. OnStart registers FindPathToTarget as the delayed search callback
 * and HandlePathFound as the result listener, then asks for a search two seconds later. Each
 * failed search moves the job to another tree and retries after one second. When retries run out
 * or the tree queue is empty, the parent job is force-finished. Until a path arrives, Act steers
 * straight at the tree point.
 */
using System.Collections;
using Ai.Base;
using Ai.DecisionTreeBased.Base;
using Ai.SimpleNPC;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.HarvestJob
{
    public class GotoPointWithPathFinderJobAction : JobAction
    {
        public bool PathWasFinded;
        private HarvestJob _parentJob;
        private ArrayList _path;
        private bool _cantFindPath;
        private int _currentTry;
        private int _maxTriesFindPathCount = 2;
        private AiDecisionTreeAgent _agent;

        public override void OnStart(AiDecisionTreeAgent ai)
        {
            base.OnStart(ai);
            _parentJob = ParentJob as HarvestJob;
            // Replaces the field default of 2. With three queued trees, three failed searches
            // switch trees, and the fourth failure gives up because 3 >= 3.
            _maxTriesFindPathCount = _parentJob.TreePoints.Count;
            ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.Walk);
            BuildPath(ai);
        }

        private void BuildPath(AiDecisionTreeAgent ai)
        {
            SettingUpPathFinder(ai);
            ai.Brain.FindPathWithDelay(2f);
        }

        public override bool CheckFinish(AiDecisionTreeAgent ai)
        {
            // One or zero remaining waypoints counts as arrival, since Act removes each waypoint
            // once it is reached.
            if (_path != null && _path.Count <= 1)
            {
                return true;
            }

            if (_cantFindPath)
            {
                ParentJob.ForceFinishJob = true;
                return true;
            }

            return false;
        }

        public override void Act(AiDecisionTreeAgent ai)
        {
            DummyAi npcController = ai.Brain;
            if (PathWasFinded && _path != null)
            {
                ai.Brain.DrawPath(_path);
                // A waypoint counts as reached within one unit, because its squared distance is
                // compared with 1.
                if (NpcNearWaypoint(ai.Brain))
                {
                    _path.RemoveAt(0);
                }
                else
                {
                    npcController.Enemy.Move(((Vector3) _path[0] - ai.Brain.transform.position));
                }
            }
            else if (_parentJob.CurrentTreePoint != Vector3.zero)
            {
                npcController.Enemy.Move(_parentJob.CurrentTreePoint - ai.Brain.transform.position);
            }
            else
            {
                // With no path and a zero tree point, the NPC still walks along world forward.
                npcController.Enemy.Move(Vector3.forward);
            }

            base.Act(ai);
        }

        public override void OnFinish(AiDecisionTreeAgent ai)
        {
            // Clearing the callback and unsubscribing stop a late search result from writing into
            // this action after it ends. The reset fields let the same instance start over.
            ai.Brain.FindPathWithDelayAction = null;
            ai.Brain.Pathfinder.OnPathFound -= HandlePathFound;
            _cantFindPath = false;
            _currentTry = 0;
            _path = null;
            PathWasFinded = false;
            base.OnFinish(ai);
        }

        private bool NpcNearWaypoint(DummyAi npc)
        {
            return (npc.transform.position - (Vector3) _path[0]).sqrMagnitude < 1f;
        }

        private void SettingUpPathFinder(AiDecisionTreeAgent agent)
        {
            // Assigning null before adding keeps a single delayed-search callback. The
            // remove-then-add on OnPathFound avoids a double subscription if OnStart runs again
            // for this instance.
            agent.Brain.FindPathWithDelayAction = null;
            agent.Brain.FindPathWithDelayAction += FindPathToTarget;

            _agent = agent;
            agent.Brain.Pathfinder.OnPathFound -= HandlePathFound;
            agent.Brain.Pathfinder.OnPathFound += HandlePathFound;
        }

        private void HandlePathFound(bool pathFound)
        {
            AiDecisionTreeAgent agent = _agent;
            {
                // Results are accepted only while a job runs, the NPC is alive, the current
                // action's name contains "Path" and no path has been taken yet. Results arriving
                // for another action, or after a path was taken, are ignored.
                if (agent.Brain.Agent.CurrentJob != null && !agent.Brain.Enemy.IsDead &&
                    agent.Brain.Agent.CurrentJob.CurrentAction.Name.Contains("Path") && PathWasFinded == false)
                {
                    if (pathFound)
                    {
                        _currentTry = 0;
                        agent.Brain.Pathfinder.Reset();
                        // The post-processed node list becomes the waypoint list. Clearing the
                        // callback and stopping the FindPath coroutine end any further searches.
                        _path = agent.Brain.Pathfinder.PostProcessNodeList(agent.Brain.Pathfinder.FirstNode);
                        PathWasFinded = true;
                        agent.Brain.FindPathWithDelayAction = null;
                        agent.Brain.StopCoroutine(nameof(BaseAiController.FindPath));
                    }
                    else if (_currentTry >= _maxTriesFindPathCount || _parentJob.TreePoints.Count == 0)
                    {
                        _currentTry = 0;
                        _cantFindPath = true;
                        agent.Brain.FindPathWithDelayAction = null;
                        agent.Brain.StopCoroutine(nameof(BaseAiController.FindPath));
                    }
                    else
                    {
                        // The job moves to another tree before retrying, so each retry targets a
                        // different point.
                        _parentJob.SwitchTree();
                        _currentTry++;
                        agent.Brain.FindPathWithDelay(1f);
                    }
                }
            }
        }

        private void FindPathToTarget(BaseAiController npc, Vector3 targetPos)
        {
            npc.Pathfinder.Reset();
            // The targetPos argument is not used. The target is always the job's current tree
            // point, which SwitchTree changes between tries.
            npc.Pathfinder.Target = _parentJob.CurrentTreePoint;
            npc.Pathfinder.Start = npc.transform.position;
            npc.Pathfinder.FindPathToTarget();
        }
    }
}
