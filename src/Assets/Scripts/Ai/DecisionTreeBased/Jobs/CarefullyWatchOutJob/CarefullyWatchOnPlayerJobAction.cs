/*
 * Job step that keeps the NPC idle and turned toward the player each frame. It finishes after a
 * random wait or as soon as the field of view reports no detected targets.
 */
using Ai.DecisionTreeBased.Base;
using Ai.SimpleNPC;
using UnityEngine;

namespace Ai.DecisionTreeBased.Jobs.CarefullyWatchOutJob
{
    public class CarefullyWatchOnPlayerJobAction : JobAction
    {
        private Vector3 _toPlayerDirection;
        private float _timer;
        private float _time;
        private Vector3 _tempPlayer;

        public override void OnStart(AiDecisionTreeAgent ai)
        {
            base.OnStart(ai);
            // Random.Range with int arguments excludes the maximum, so the wait is a whole 5 to 9
            // seconds.
            _time = Random.Range(5, 10);
            ai.Brain.Enemy.SwitchAnimationTo(SimpleNpcAnimation.Idle);
            _tempPlayer = new Vector3();
        }

        public override void Act(AiDecisionTreeAgent ai)
        {
            _timer += Time.deltaTime;
            _tempPlayer.x = ai.Brain.Enemy.Player.CachedTransform.position.x;
            // The height is taken from the terrain at the player's x/z, so the look direction aims
            // at the ground under the player, not at the player's own height.
            _tempPlayer.y = Terrain.activeTerrain.SampleHeight(ai.Brain.Enemy.Player.CachedTransform.position);
            _tempPlayer.z = ai.Brain.Enemy.Player.CachedTransform.position.z;
            _toPlayerDirection = _tempPlayer - ai.Brain.Enemy.transform.position;
            ai.Brain.Enemy.transform.rotation = Quaternion.LookRotation(_toPlayerDirection, Vector3.up);
            Debug.DrawRay(ai.Brain.Enemy.transform.position, ai.Brain.Enemy.transform.forward, Color.yellow);
            base.Act(ai);
        }

        public override bool CheckFinish(AiDecisionTreeAgent ai)
        {
            if ((_timer >= _time || ai.Brain.FieldOfView.DetectedTargetsList.Count == 0))
            {
                // The timer is reset only here, not in OnStart, so the next run of this step
                // counts from zero.
                _timer = 0;
                return true;
            }

            return false;
        }
    }
}
