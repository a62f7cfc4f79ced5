/*
 * Extends SpawnZone with a SimpleNpc reference, a TestMode flag and a point check. The check
 * accepts a point only if it lies over terrain and the player is at least 50 units from the enemy
 * held by the NPC's AiBrain.
 */
using Assets.Scripts.Ai.SimpleNPC;
using Assets.Scripts.Controllers.World.Spawn;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    public class HumanNpcSpawnZone : SpawnZone
    {
        public SimpleNpc Npc;

        public bool TestMode;

        protected override void SpawnObjects()
        {
        }

        private bool ValidatePoint(Vector3 point)
        {
            // The ray starts 100 units above the point and casts downward, so it finds the first
            // surface over the point.
            var ray = new Ray(point + Vector3.up * 100, Vector3.down);
            RaycastHit raycastHit;
            var flag = Physics.Raycast(ray, out raycastHit);
            if (!flag)
                return false;
            if(!(raycastHit.collider is TerrainCollider))
                return false;
            // This compares squared lengths against 50*50 = 2500 and needs no square root. For
            // example, a separation of 40 units gives 1600, so the check fails.
            return (GameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform.position - Npc.AiBrain.Enemy.transform.position).sqrMagnitude >= 50*50f;
        }
    }
}
