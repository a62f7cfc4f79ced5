/*
 * Chooses a random escape point around the NPC and asks the pathfinder for a path to it, running
 * straight at the point in the meantime. The action finishes as soon as a non-empty path comes
 * back and hands that path to the parent RunAwayJob as CurrentPath. Failed searches are retried
 * every two seconds until the retry limit is reached, and then the parent job is force-finished.
 */
using System.Collections;
using Ai.Base;
using Ai.DecisionTreeBased.Base;
using Ai.SimpleNPC;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.RunAwayJob
{
    public class FindPathJobAction : JobAction
    {
        private ArrayList _path;
        private int _currentTry;
        private bool _cantFindPath;
        private Vector3 _targetRunPoint;
        private int _findPathTryCount = 5;

        public override void OnStart(AiDecisionTreeAgent ai)
        {
            base.OnStart(ai);
            Vector3 checkpoint = ai.Brain.Enemy.transform.position;
            // The checkpoint starts at the NPC's own position, so the loop runs at least once. It
            // keeps sampling points within 100 units until one lies at a squared distance of at
            // least 50, about 7.07 units.
            while ((ai.Brain.Enemy.transform.position - checkpoint).sqrMagnitude < 50)
            {
                Vector2 circle = Random.insideUnitCircle * 100;
                checkpoint = new Vector3(circle.x, 0, circle.y) + ai.transform.position;
            }
            // The height is taken from the active terrain so the target sits on the ground.
            _targetRunPoint = new Vector3(checkpoint.x,
                Terrain.activeTerrain.SampleHeight(checkpoint), checkpoint.z);
            SettingUpPathFinder(ai);
            // A zero delay starts the first search right away.
            ai.Brain.FindPathWithDelay(0f);
            ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.Run);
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
            if (_path != null && _path.Count > 0)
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

        public override void OnFinish(AiDecisionTreeAgent ai)
        {
            ai.Brain.FindPathWithDelayAction = null;
            // Setting the event to null removes the lambda added in SettingUpPathFinder, which has
            // no stored reference to unsubscribe, along with any other listeners.
            ai.Brain.Pathfinder.OnPathFound = null;
            _path = null;
            _currentTry = 0;
            _cantFindPath = false;
            ai.Brain.StopCoroutine(nameof(BaseAiController.FindPath));
            base.OnFinish(ai);
        }

        private void SettingUpPathFinder(AiDecisionTreeAgent agent)
        {
            agent.Brain.FindPathWithDelayAction += FindPathToTarget;
            agent.Brain.Pathfinder.OnPathFound += pathFound =>
            {
                if (pathFound)
                {
                    agent.Brain.Pathfinder.Reset();
                    _path = agent.Brain.Pathfinder.PostProcessNodeList(agent.Brain.Pathfinder.FirstNode);
                    RunAwayJob parentJob = ParentJob as RunAwayJob;

                    if (parentJob != null)
                    {
                        parentJob.CurrentPath = _path;
                    }
                }
                else
                {
                    Debug.Log("Path Not Found Try: " + _currentTry);
                    // _currentTry counts retries from 0, so the search fails six times in all
                    // before giving up: five retries, then the check 5 >= 5.
                    if (_currentTry >= _findPathTryCount)
                    {
                        _cantFindPath = true;
                        agent.Brain.FindPathWithDelayAction = null;
                        agent.Brain.StopCoroutine(nameof(BaseAiController.FindPath));
                    }
                    else
                    {
                        agent.Brain.FindPathWithDelay(2f);
                        _currentTry++;
                    }
                }
            };
        }

        private void FindPathToTarget(BaseAiController npc, Vector3 targetPos)
        {
            npc.Pathfinder.Reset();
            // The target is always the stored run point; the targetPos argument is not used.
            npc.Pathfinder.Target = _targetRunPoint;
            npc.Pathfinder.Start = npc.transform.position;
            npc.Pathfinder.FindPathToTarget();
        }
    }
}
