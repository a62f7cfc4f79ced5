/*
 * Spawn zone linked to a SimpleNpc, with a check for whether a point is a usable spot on terrain.
 */
using Ai.SimpleNPC;
using Controllers.World.Spawn;
using UnityEngine;

namespace Controllers.World
{
    public class HumanNpcSpawnZone : SpawnZone
    {
        #region Public variables
        public SimpleNpc Npc;
        #endregion

        #region Private and protected variables

        public bool TestMode;

        #endregion

        #region Public methods
        protected override void SpawnObjects()
        {
        }

        /// <summary>
        /// Casts down from 100 units above the point; passes only if the first hit is terrain and
        /// the player is at least 50 units from the NPC's enemy transform, compared as squared
        /// distance against 2500.
        /// </summary>
        private bool ValidatePoint(Vector3 point)
        {
            var ray = new Ray(point + Vector3.up * 100f, Vector3.down);
            RaycastHit raycastHit;
            if (Physics.Raycast(ray, out raycastHit))
            {
                if (raycastHit.collider is TerrainCollider)
                {
                    if ((GameManager.DataManager.MainGameLogic.LevelManager.Player.CachedTransform.position - Npc.AiBrain.Enemy.transform.position).sqrMagnitude < 50f * 50f)
                        return false;

                    return true;
                }

                return false;
            }

            return false;
        }
        #endregion
    }
}
