/*
 * Moves the NPC along the parent run-away job's waypoint list, playing the run animation. Each Act
 * call either drops the first waypoint once the NPC is close to it, or moves the NPC toward that
 * waypoint. The action finishes when at most one waypoint is left.
 */
using System.Collections;
using Assets.Scripts.Ai.DecisionTreeBased.Base;
using UnityEngine;

namespace Assets.Scripts.Ai.DecisionTreeBased.Jobs.RunAwayJob
{
    public class RunWithPathJobAction : JobAction
    {
        private ArrayList _path;

        public RunWithPathJobAction()
        {
        }

        public override void OnStart(AiDecisionTreeAgent ai)
        {
            base.OnStart(ai);
            var job = ParentJob as RunAwayJob;
            // The reference is shared, so RemoveAt in Act also shortens the job's CurrentPath.
            if (job != null) _path = job.CurrentPath;
            ai.Brain.Enemy.SwitchAnimationTo(SimpleNPC.SimpleNpcAnimation.Run);
        }

        public override bool CheckFinish(AiDecisionTreeAgent aiDecisionTreeAgent)
        {
            // With three waypoints, two removals leave a Count of 1, and the action finishes.
            return _path.Count <= 1;
        }

        public override void Act(AiDecisionTreeAgent ai)
        {
            ai.Brain.DrawPath(_path);
            if (NpcNearWaypoint(ai.Brain))
            {
                _path.RemoveAt(0);
            }
            else
            {
                var dirVector = (Vector3)_path[0] - ai.Brain.transform.position;
                ai.Brain.Enemy.Move(dirVector);
            }
            base.Act(ai);
        }

        public override void OnFinish(AiDecisionTreeAgent ai)
        {
            _path = null;
            base.OnFinish(ai);
        }

        private bool NpcNearWaypoint(Assets.Scripts.Ai.Base.BaseAiController npc)
        {
            // Compares squared distance with 1, which means within 1 unit, without taking a square
            // root.
            return ((npc.transform.position - (Vector3) _path[0]).sqrMagnitude < 1);
        }
    }
}
