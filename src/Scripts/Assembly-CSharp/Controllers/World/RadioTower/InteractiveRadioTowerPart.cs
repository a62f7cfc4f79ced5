/*
 * Represents one repairable part of a radio tower. It holds a condition value and a one-slot
 * inventory where the player puts repair items. Init must be followed by SetDefaultData or
 * SetSaveModel before Use or GetSaveModel, because those calls create the inventory. Use opens the
 * repair panel and hooks TryRepair to its repair button. TryRepair turns items in the slot into
 * condition, swaps between the repaired and broken models, and asks the tower controller to
 * recompute its working state.
 */
using System;
using Models;
using Models.Interactive.Interfaces;
using Controllers.Characters.PlayerControllers;
using UnityEngine;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using UI.GameUi.GameInventory;
using Controllers.MainManagers.ModelsManager;
using Controllers.InventoryData;
using Controllers.World.Base;

namespace Controllers.World.RadioTower
{
    public class InteractiveRadioTowerPart : MonoBehaviour, IBaseInteractive
    {
        public string PartName;
        public GameObject RepairedObject;
        public GameObject BrokenObject;
        /// <summary>
        /// The part counts as working once this reaches the template's FullCondition.
        /// </summary>
        public float CurrentCondition { get; set; }
        
        private RadioTowerController _mainController;
        private PrePlacedBuildingRepairPartTemplate _repairPartTemplate;
        private GameManager _gameManager;
        private PrePlacedBuildingRepairPartPanel _panel;
        private Inventory _sourceInventory;
        
        public void Init(RadioTowerController controller, PrePlacedBuildingRepairPartTemplate repairPartTemplate)
        {
            _gameManager = GameManager.Instance;
            _mainController = controller;
            _repairPartTemplate = repairPartTemplate;
        }

        public void SetDefaultData()
        {
            CurrentCondition = 0;
            _sourceInventory = new Inventory(1);
            UpdateModelsState();
        }

        public void SetSaveModel(RadioTowerPartSaveModel saveModel)
        {
            CurrentCondition = saveModel.CurrentCondition;
            _sourceInventory = new Inventory(saveModel.InventorySaveModel);
            UpdateModelsState();
        }
        
        public RadioTowerPartSaveModel GetSaveModel()
        {
            RadioTowerPartSaveModel model = new RadioTowerPartSaveModel();
            model.CurrentCondition = CurrentCondition;
            model.InventorySaveModel = _sourceInventory.GetInventoryBaseSaveModel();
            return model;
        }

        public bool Use(PlayerViewController pvc = null)
        {
            PlayerViewController player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel panel = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            _panel = panel.ShowWithParams(new System.Collections.Generic.Dictionary<string, object>()
            {
                { "custom_panel",  "PrePlacedBuildingRepairPartPanel"},
                { "custom_view_data", ModelsData.CustomPanelViews[ "preplaced_building_repair_part_panel" ] }
            }) as PrePlacedBuildingRepairPartPanel;
            _panel.SetInventory(_sourceInventory);
            // Condition is passed to the panel as a fraction of FullCondition.
            _panel.SetRepairPartData(_repairPartTemplate.Name, CurrentCondition / _repairPartTemplate.FullCondition, _repairPartTemplate.ItemsToRepair);
            _panel.OnRepairClicked += TryRepair;
            return true;
        }

        public bool GetWorkState()
        {
            return CurrentCondition >= _repairPartTemplate.FullCondition;
        }
        
        /// <summary>
        /// Either model may be unassigned and is then skipped.
        /// </summary>
        private void UpdateModelsState()
        {
            bool isWorking = GetWorkState();

            if (RepairedObject != null)
            {
                RepairedObject.SetActive(isWorking);
            }

            if (BrokenObject != null)
            {
                BrokenObject.SetActive(!isWorking);
            }
        }
        
        private void TryRepair()
        {
            // Only slot 0 is used; an empty slot or an item not listed in ItemsToRepair makes the
            // click do nothing.
            ItemHolder holder = _sourceInventory.GetItemHolderAtSlotIndex(0);

            if (holder != ItemHolder.ItemHolderNull)
            {
                if (_repairPartTemplate.ItemsToRepair.ContainsKey(holder.Item))
                {
                    // Rounding up can push the condition past FullCondition. For example, with
                    // FullCondition 100, condition 30 and 20 per item, 4 items are requested; if
                    // only 3 are present, the removal returns 1, so 3 are used and condition
                    // becomes 90.
                    int requestCount = (int)Math.Ceiling((_repairPartTemplate.FullCondition - CurrentCondition) / _repairPartTemplate.ItemsToRepair[holder.Item]);
                    requestCount -= InventoryController.RemoveAmountResourceAndReturnNotRemovedAmount(_sourceInventory, holder.Item, requestCount);
                    CurrentCondition += requestCount * _repairPartTemplate.ItemsToRepair[holder.Item];
                    
                    if (_panel != null)
                    {
                        _panel.RefreshCondition(CurrentCondition / _repairPartTemplate.FullCondition);
                    }
                    UpdateModelsState();
                    
                    if (_mainController != null)
                    {
                        _mainController.UpdateWorkingState();
                    }
                }
            }
        }
    }
}
