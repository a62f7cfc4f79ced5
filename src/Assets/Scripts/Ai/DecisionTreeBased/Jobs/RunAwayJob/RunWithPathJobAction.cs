/*
 * Flee step that follows the parent RunAwayJob's path one waypoint at a time. It runs toward the
 * first point and removes that point once the NPC is within 1 unit of it.
 */
using System.Collections;
using Ai.Base;
using Ai.DecisionTreeBased.Base;
using Ai.SimpleNPC;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.RunAwayJob
{
    public class RunWithPathJobAction : JobAction
    {
        
        /// <summary>
        /// Same ArrayList object as the parent's CurrentPath, holding boxed Vector3 waypoints.
        /// </summary>
        private ArrayList _path;
        
        public override void OnStart(AiDecisionTreeAgent ai)
        {
            base.OnStart(ai);
            RunAwayJob parentJob = ParentJob as RunAwayJob;
            if (parentJob != null)
            {
                // The list reference is shared, not copied, so RemoveAt in Act also shortens the
                // parent's CurrentPath.
                _path = parentJob.CurrentPath;
            }
            ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.Run);
        }

        public override bool CheckFinish(AiDecisionTreeAgent aiDecisionTreeAgent)
        {
            // Finishes once at most one waypoint remains, so the last point is never walked to.
            return _path.Count <= 1;
        }

        public override void Act(AiDecisionTreeAgent ai)
        {
            ai.Brain.DrawPath(_path);
            // On a frame where a waypoint is reached, only the removal happens. Movement toward
            // the new first point starts next frame.
            if (NpcNearWaypoint(ai.Brain))
            {
                _path.RemoveAt(0);
            }
            else
            {
                Vector3 moveDir = ((Vector3) _path[0] - ai.Brain.transform.position);
                ai.Brain.Enemy.Move(moveDir);
            }

            base.Act(ai);
        }

        public override void OnFinish(AiDecisionTreeAgent ai)
        {
            _path = null;
            base.OnFinish(ai);
        }
        
        private bool NpcNearWaypoint(BaseAiController npc)
        {
            // A squared distance under 1 means the NPC is within 1 unit of the waypoint.
            return (npc.transform.position - (Vector3) _path[0]).sqrMagnitude < 1f;
        }
    }
}
