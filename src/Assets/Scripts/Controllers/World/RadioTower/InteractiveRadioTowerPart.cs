/*
 * A repairable part of a radio tower. It tracks a condition value against the full condition from
 * its repair template and keeps an item inventory that the repair panel fills. Init must come
 * before SetDefaultData or SetSaveModel, because both refresh the repaired and broken models
 * through GetWorkState, which reads the template. A repair consumes accepted items from that
 * inventory, raises the condition, redraws the models and asks the owning tower to recheck its
 * working state.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.MainManagers.ModelsManager;
using Assets.Scripts.Controllers.World.Base;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.RadioTower
{
    public class InteractiveRadioTowerPart : MonoBehaviour, IBaseInteractive
    {
        public string PartName;
        public GameObject RepairedObject;
        public GameObject BrokenObject;

        /// <summary>
        /// Compared with the template's FullCondition; the part counts as working once it reaches
        /// that value.
        /// </summary>
        public float CurrentCondition { get; set; }
        private RadioTowerController _mainController;
        private PrePlacedBuildingRepairPartTemplate _repairPartTemplate;
        private GameManager _gameManager;
        private PrePlacedBuildingRepairPartPanel _panel;
        /// <summary>
        /// Holds the items the player places for repair; TryRepair reads only slot 0.
        /// </summary>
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

        public void  SetSaveModel(RadioTowerPartSaveModel saveModel)
        {
            CurrentCondition = saveModel.CurrentCondition;
            _sourceInventory = new Inventory(saveModel.InventorySaveModel);
            UpdateModelsState();
        }

        public RadioTowerPartSaveModel GetSaveModel()
        {
            var repairPartSaveModel = new RadioTowerPartSaveModel();
            repairPartSaveModel.CurrentCondition = this.CurrentCondition;
            repairPartSaveModel.InventorySaveModel = this._sourceInventory.GetInventoryBaseSaveModel();
            return repairPartSaveModel;
        }

        /// <summary>
        /// Opens the repair panel with the part's inventory, name, condition ratio (30 of 100 shows
        /// 0.3) and accepted items, then subscribes TryRepair to the panel's repair click.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            PlayerViewController player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel invPanel = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            _panel = invPanel.ShowWithParams(new Dictionary<string, object>
            {
                {"custom_panel", "PrePlacedBuildingRepairPartPanel"},
                {"custom_view_data", ModelsData.CustomPanelViews["preplaced_building_repair_part_panel"]},
            }) as PrePlacedBuildingRepairPartPanel;
            _panel.SetInventory(_sourceInventory);
            _panel.SetRepairPartData(_repairPartTemplate.Name, CurrentCondition/ _repairPartTemplate.FullCondition, _repairPartTemplate.ItemsToRepair);
            _panel.OnRepairClicked += TryRepair;
            return true;
        }

        public bool GetWorkState()
        {
            return CurrentCondition >= _repairPartTemplate.FullCondition;
        }

        private void UpdateModelsState()
        {
            var workState = GetWorkState();
            if (RepairedObject != null)
            {
                RepairedObject.SetActive(workState);
            }
            if (BrokenObject != null)
            {
                BrokenObject.SetActive(!workState);
            }
        }

        /// <summary>
        /// Repairs only when slot 0 holds an item listed in ItemsToRepair, whose value is the
        /// condition restored per unit. Units needed are the missing condition divided by that
        /// value, rounded up: a full condition of 100, a current condition of 30 and 25 per unit
        /// give ceil(2.8) = 3.
        /// </summary>
        private void TryRepair()
        {
            ItemHolder itemHolder = _sourceInventory.GetItemHolderAtSlotIndex(0);
            if (itemHolder != ItemHolder.ItemHolderNull && _repairPartTemplate.ItemsToRepair.ContainsKey(itemHolder.Item))
            {
                int count = (int)System.Math.Ceiling((_repairPartTemplate.FullCondition - CurrentCondition) / _repairPartTemplate.ItemsToRepair[itemHolder.Item]);
                // Subtracting the amount that could not be removed leaves the number actually
                // used. With only 2 units held, count becomes 2 and the condition rises by 50 to
                // 80. With 3 units it rises by 75 to 105, so rounding up can push it past full.
                count -= InventoryController.RemoveAmountResourceAndReturnNotRemovedAmount(_sourceInventory,
                    itemHolder.Item,
                    count);
                CurrentCondition += count * _repairPartTemplate.ItemsToRepair[itemHolder.Item];
                if (this._panel != null)
                {
                    this._panel.RefreshCondition(CurrentCondition / _repairPartTemplate.FullCondition);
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
