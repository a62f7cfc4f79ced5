using System.Collections;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models.Items;
using Assets.Scripts.Models.World.PlayerSaveModel;
using UnityEngine;


namespace Assets.Scripts.Controllers.World.Spawn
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
            }

            if (slManager.IsConditionExist(Condition) && slManager.GetConditionState(Condition) == Value)
            {
                base.SpawnObjects();
            }
        }
    }
}
