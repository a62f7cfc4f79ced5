/*
 * Turns a pre-placed refinery into a timed producer. A progress timer gains seconds every frame,
 * and each full period read from the "oil_refinery" template adds one gasoline cell to a result
 * inventory that the refinery panel shows. SetTemplate must load the period before any progress is
 * applied. Saving stores a wall-clock time back-dated by the timer, so loading turns the real time
 * elapsed since then into progress and produces cells for the time spent away.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.MainManagers.ModelsManager;
using Assets.Scripts.Models;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.SaveModels.NewSaveSystem;
using Assets.Scripts.Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Assets.Scripts.Tools.WorkWithFiles;
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;

namespace Assets.Scripts.Controllers.World
{
    [RequireComponent(typeof(PrePlacedBuilding))]
    public class OilRefineryConstroller : GameObjectIndependentComponent, IBaseInteractive
    {
        private Inventory _resultInventory;
        /// <summary>
        /// The production period in seconds: the template's hours_to_spawn_gas times 3600, so 2
        /// hours gives 7200.
        /// </summary>
        private float _secondsToSpawnGas;
        private OilRefineryPanel _panel;

        /// <summary>
        /// Seconds accumulated toward the next cell; after each UpdateProgress it stays below one
        /// period.
        /// </summary>
        private float _progressTimer;

        public override ComponentOfSaveModel GetModel()
        {
            var oilRefineryData = new OilRefinerySaveModelComponent();
            oilRefineryData.ResultInventorySaveModel = _resultInventory.GetInventoryBaseSaveModel();
            // Example: a timer at 600 s, saved now, gives a LastSpawnTime 600 s in the past, the
            // moment the last cell would have appeared.
            oilRefineryData.LastSpawnTime = DateTime.Now.Subtract(TimeSpan.FromSeconds(_progressTimer));
            return oilRefineryData;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            // Loaded first, because UpdateProgress divides by the period.
            SetTemplate();
            ComponentOfSaveModel oilRefinerySaveModelBase
                = saveModel.GetComponentByType(OilRefinerySaveModelComponent.StringName);
            OilRefinerySaveModelComponent oilRefinerySaveModel = oilRefinerySaveModelBase as OilRefinerySaveModelComponent;
            if (oilRefinerySaveModel != null)
            {
                _resultInventory = new Inventory(oilRefinerySaveModel.ResultInventorySaveModel);
                // The elapsed real time is fed in as a single step on top of the timer's current
                // value; the saved timer is not restored directly.
                var secondsPassed = DateTime.Now.Subtract(oilRefinerySaveModel.LastSpawnTime).TotalSeconds;
                UpdateProgress((float)secondsPassed);
            }
            else
            {
                InitDefaultData();
            }
        }

        public override void Initialize(TemplateBase template)
        {
            SetTemplate();
            InitDefaultData();
        }

        private void InitDefaultData()
        {
            _progressTimer = 0;
            _resultInventory = new Inventory(1);
        }

        private void SetTemplate()
        {
            var prePlacedBuldingReferences = new JSONObject(GameManager.Instance.DataManager.ResourcesManager.ReferencesManager.
                GetReference(MainManagers.GameReferences.ReferencesNames.PrePlacedBuildings), -2, false, false);
            JSONObject oilRefineryTemplate = prePlacedBuldingReferences["oil_refinery"];
            _secondsToSpawnGas = MyJsonHelper.GetFloatField(oilRefineryTemplate, "hours_to_spawn_gas") * 3600;
        }

        private void Update()
        {
            UpdateProgress(Time.deltaTime);
            if (_panel != null)
            {
                // Sends the remaining seconds and a 0-to-1 fraction; a period of 7200 and a timer
                // of 1800 give 5400 and 0.25.
                _panel.UpdateStatus(_secondsToSpawnGas - _progressTimer, _progressTimer / _secondsToSpawnGas);
            }
        }

        /// <summary>
        /// Ignores pvc. It opens the panel in refinery mode, hands it the result inventory and
        /// pushes one status at once, after which Update keeps the status current every frame.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            PlayerViewController player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel invPanel = player.PlayerUiController.GameScreenView.
                PlayerInventoryInteractionPanel;
            _panel = invPanel.ShowWithParams(new Dictionary<string, object>
            {
                {"custom_panel", "OilRefineryPanel"},
                {"custom_view_data", ModelsData.CustomPanelViews["oil_refinely_panel"]},
            }) as OilRefineryPanel;
            _panel.SetData(this._resultInventory);
            _panel.UpdateStatus(_secondsToSpawnGas - _progressTimer, _progressTimer / _secondsToSpawnGas);
            return true;
        }

        /// <summary>
        /// Adds several periods' worth of cells at once when seconds is large. Example: a period of
        /// 7200 and a timer reaching 15000 give 2 cells and leave 600 s toward the next one.
        /// </summary>
        private void UpdateProgress(float seconds)
        {
            this._progressTimer += seconds;
            if (_progressTimer >= _secondsToSpawnGas)
            {
                var howMuchGas = (int)(_progressTimer / _secondsToSpawnGas);
                this._progressTimer -= howMuchGas * _secondsToSpawnGas;
                InventoryController.Add(_resultInventory, ItemHolderFactory.GetItem("gasoline_cell", howMuchGas));
            }
        }
    }
}
