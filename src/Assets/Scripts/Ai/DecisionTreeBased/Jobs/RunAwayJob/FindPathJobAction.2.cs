/*
 * Sends the NPC toward a random point on the terrain and asks the brain's pathfinder for a path
 * there, retrying when a search fails. OnStart picks the point, hooks FindPathToTarget and a
 * path-found callback onto the brain, and starts the first delayed search; meanwhile Act steers
 * straight at the point. The callback either stores the path on the parent RunAwayJob or, after
 * repeated failures, flags that no path exists, and CheckFinish reads those two results. OnFinish
 * clears the hooks and counters so the action can start again.
 */
using Assets.Scripts.Ai.DecisionTreeBased.Base;
using UnityEngine;

namespace Assets.Scripts.Ai.DecisionTreeBased.Jobs.RunAwayJob
{
    public class FindPathJobAction : JobAction
    {
        private readonly int _findPathTryCount = 5;
        private System.Collections.ArrayList _path;
        private int _currentTry = 0;
        private bool _cantFindPath;
        private Vector3 _targetRunPoint;

        public FindPathJobAction()
        {
        }

        public override void OnStart(AiDecisionTreeAgent ai)
        {
            base.OnStart(ai);
            var newTarget = ai.Brain.Enemy.transform.position;
            // Keeps sampling until the point is at least sqrt(50), about 7.07 units, from
            // Brain.Enemy's position. The start value equals that position, so the loop always
            // runs at least once, and each sample lies within 100 units of the agent.
            while ((ai.Brain.Enemy.transform.position - newTarget).sqrMagnitude < 50f)
            {
                var dirVector = Random.insideUnitCircle * 100f;
                newTarget = new Vector3(dirVector.x, 0, dirVector.y) + ai.transform.position;
            }
            // Only x and z were random, so the height is taken from the active terrain to put the
            // target on the ground.
            _targetRunPoint = new Vector3(newTarget.x, Terrain.activeTerrain.SampleHeight(newTarget), newTarget.z);
            SettingUpPathFinder(ai);
            ai.Brain.FindPathWithDelay();
            ai.Brain.Enemy.SwitchAnimationTo(SimpleNPC.SimpleNpcAnimation.Run);
        }

        public override void Act(AiDecisionTreeAgent ai)
        {
            if (ai.Brain.GameManager.DataManager.MainGameLogic.LevelManager.EnableDebug)
            {
            }
            ai.Brain.Enemy.Move(_targetRunPoint - ai.Brain.Enemy.transform.position);
            base.Act(ai);
        }

        public override bool CheckFinish(AiDecisionTreeAgent aiDecisionTreeAgent)
        {
            if (_path != null && _path.Count > 0) return true;
            if (_cantFindPath)
            {
                // When no path was found after every retry, this sets the parent job's
                // ForceFinishJob flag as well as finishing this action.
                ParentJob.ForceFinishJob = true;
                return true;
            }
            return false;
        }

        public override void OnFinish(AiDecisionTreeAgent ai)
        {
            // Assigning null drops every subscriber on these delegates, including the lambda added
            // in SettingUpPathFinder, so a restarted action does not stack handlers.
            ai.Brain.FindPathWithDelayAction = null;
            ai.Brain.Pathfinder.OnPathFound = null;
            _path = null;
            _currentTry = 0;
            _cantFindPath = false;
            ai.Brain.StopCoroutine("FindPath");
            base.OnFinish(ai);
        }

        private void SettingUpPathFinder(AiDecisionTreeAgent agent)
        {
            agent.Brain.FindPathWithDelayAction += FindPathToTarget;
            agent.Brain.Pathfinder.OnPathFound += (pathFound) =>
            {
                if (pathFound)
                {
                    agent.Brain.Pathfinder.Reset();
                    _path = agent.Brain.Pathfinder.PostProcessNodeList(agent.Brain.Pathfinder.FirstNode);
                    var job = ParentJob as RunAwayJob;
                    if (job != null) job.CurrentPath = _path;
                }
                else
                {
                    Debug.Log("Path Not Found Try: " + _currentTry);
                    // _currentTry starts at 0 and grows after each retry. Failures seen at 0
                    // through 4 schedule another search, and the failure seen at 5 gives up, so
                    // there are six searches in total.
                    if (_currentTry >= _findPathTryCount)
                    {
                        _cantFindPath = true;
                        agent.Brain.FindPathWithDelayAction = null;
                        agent.Brain.StopCoroutine("FindPath");
                    }
                    else
                    {
                        agent.Brain.FindPathWithDelay(2);
                        _currentTry++;
                    }
                }
            };
        }

        private void FindPathToTarget(Assets.Scripts.Ai.Base.BaseAiController npc, Vector3 targetPos)
        {
            // The targetPos argument is ignored; the search always runs from the current position
            // to _targetRunPoint.
            npc.Pathfinder.Reset();
            npc.Pathfinder.Target = _targetRunPoint;
            npc.Pathfinder.Start = npc.transform.position;
            npc.Pathfinder.FindPathToTarget();
        }
    }
}
