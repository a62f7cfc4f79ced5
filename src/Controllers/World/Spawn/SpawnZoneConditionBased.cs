/*
 * Delays a spawn zone's spawning until save data has loaded, then spawns only when a named save
 * condition exists and equals Value. SpawnObjects starts a coroutine that re-reads the
 * SaveLoadManager once a second until the manager, world model, player save and trigger collection
 * are all non-null.
 */
using System.Collections;
using Controllers.World.Base;
using Models.Items;
using Models.World.PlayerSaveModel;
using UnityEngine;


namespace Controllers.World.Spawn
{
    public class SpawnZoneConditionBased : SpawnZone
    {
        public string Condition;
        public bool Value;
        
        protected override void SpawnObjects()
        {
            StartCoroutine(DelayedSpawnObjects());
        }

        IEnumerator DelayedSpawnObjects()
        {
            SaveLoadManager slManager = GameManager.DataManager.SaveLoadManager;
            while (slManager == null || slManager.GameWorldModel == null || slManager.GameWorldModel.PlayerSaveModel == null ||
                   slManager.GameWorldModel.PlayerSaveModel.GameTriggers == null)
            {
                yield return new WaitForSeconds(1f);
                slManager = GameManager.DataManager.SaveLoadManager;
            }

            // If the condition is missing or holds the other value, nothing spawns.
            if (slManager.IsConditionExist(Condition) && slManager.GetConditionState(Condition) == Value)
            {
                base.SpawnObjects();
            }
        }
    }
}
