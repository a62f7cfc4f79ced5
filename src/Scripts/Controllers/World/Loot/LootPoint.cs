/*
 * Records when this point's child loot box is first opened and writes that state to a save model.
 * On load, the state is restored: if the cooldown has passed, the point becomes lootable again;
 * otherwise the reward is removed from the box. Init must run before a save model is applied,
 * because the loaded state uses the inventory that Init finds.
 */
using System;
using Assets.Scripts.Ai.SimpleNPC;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Inventory;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Loot
{
    [RequireComponent(typeof(GlobalIDComponent))]
    public class LootPoint : GameObjectMainComponent
    {
        /// <summary>
        /// Measured in minutes: the restore step compares it against TotalMinutes.
        /// </summary>
        public int Cooldown = 120;
        private DateTime _lastOpenTime;
        private LootInventoryBox _lootInventory;
        private bool _looted;

        public GlobalIDComponent GlobalId { get; private set; }

        public void Init(GameManager gameManager)
        {
            GlobalId = GetComponent<GlobalIDComponent>();
            _lootInventory = GetComponentInChildren<LootInventoryBox>();
        }

        public void LootBoxOpened()
        {
            // Later calls leave the first open time in place until the flag is reset.
            if(_looted)
                return;
            _looted = true;
            _lastOpenTime = DateTime.Now;
        }

        protected override BaseComponentsSaveModel GetBaseSaveModel()
        {
            // Points that were never opened produce no save model.
            if(!_looted)
                return null;
            var saveModel = new LootPointSaveModel();
            saveModel.WorldId = GlobalId.WorldId;
            saveModel.Looted = _looted;
            saveModel.LastOpentTime = _lastOpenTime;
            return saveModel;
        }

        protected override void SetBaseSaveModel(BaseComponentsSaveModel saveModel)
        {
            var templateSaveModel = saveModel as LootPointSaveModel;
            if(templateSaveModel != null)
            {
                _looted = templateSaveModel.Looted;
                _lastOpenTime = templateSaveModel.LastOpentTime;
                if(_looted)
                {
                    // With Cooldown 120, an open 90 minutes earlier keeps the point looted and
                    // empties the box. An open 150 minutes earlier resets the flag.
                    if(DateTime.Now.Subtract(_lastOpenTime).TotalMinutes > Cooldown)
                    {
                        _looted = false;
                    }
                    else
                    {
                        _lootInventory.RemoveReward();
                    }
                }
            }
        }
    }
}
