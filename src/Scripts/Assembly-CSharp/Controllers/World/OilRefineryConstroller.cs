/*
 * Runs a pre-placed oil refinery that produces gasoline_cell items into a one-slot output
 * inventory at a fixed interval read from the "oil_refinery" reference entry. Update adds frame
 * time to a progress timer and refreshes the panel while one is open. Saving turns the progress
 * into a backdated timestamp, so loading also counts the real time spent away. Initialize or
 * SetModel must run before Update does anything, because both set _initialized.
 */
using System;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers.ModelsManager;
using Models;
using Models.Interactive.Electricity;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.StaticEnviroment;
using Tools.WorkWithFiles;
using UI.GameUi.GameInventory;
using UnityEngine;

namespace Controllers.World
{
    [RequireComponent(typeof(PrePlacedBuilding))]
    public class OilRefineryConstroller : GameObjectIndependentComponent, IBaseInteractive
    {
        private Inventory _resultInventory;
        /// <summary>
        /// Production interval in seconds, derived from the template's hours.
        /// </summary>
        private float _secondsToSpawnGas;
        private OilRefineryPanel _panel;
        /// <summary>
        /// Seconds accumulated toward the next cell; UpdateProgress keeps it below
        /// _secondsToSpawnGas.
        /// </summary>
        private float _progressTimer;
        private bool _initialized;

        public OilRefineryConstroller() { }
        
        public override void Initialize(TemplateBase template)
        {
            SetTemplate();
            InitDefaultData();
            _initialized = true;
        }

        public override ComponentOfSaveModel GetModel()
        {
            OilRefinerySaveModelComponent model = new OilRefinerySaveModelComponent();
            model.ResultInventorySaveModel = _resultInventory.GetInventoryBaseSaveModel();
            // Backdating the current time by the progress lets load compute progress plus offline
            // time with one subtraction.
            model.LastSpawnTime = DateTime.Now.Subtract(TimeSpan.FromSeconds(_progressTimer));
            return model;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            SetTemplate();

            ComponentOfSaveModel model = saveModel.GetComponentByType(OilRefinerySaveModelComponent.StringName);
            if (model is OilRefinerySaveModelComponent oilRefinery)
            {
                _resultInventory = new Inventory(oilRefinery.ResultInventorySaveModel);
                // Example: progress 1000 s at save, loaded 5000 s later, gives 6000 s, which is
                // fed through UpdateProgress in one step.
                double elapsedTime = DateTime.Now.Subtract(oilRefinery.LastSpawnTime).TotalSeconds;
                UpdateProgress((float)elapsedTime);
            }
            else
            {
                // With no saved component the refinery starts empty at zero progress.
                InitDefaultData();
            }

            _initialized = true;
        }

        private void InitDefaultData()
        {
            _progressTimer = 0;
            _resultInventory = new Inventory(1);
        }

        private void SetTemplate()
        {
            JSONObject refData = new JSONObject(GameManager.Instance.DataManager.ResourcesManager.ReferencesManager.GetReference(Controllers.MainManagers.GameReferences.ReferencesNames.PrePlacedBuildings));
            JSONObject data = refData["oil_refinery"];
            // For example, 1.5 hours gives 5400 seconds.
            _secondsToSpawnGas = MyJsonHelper.GetFloatField(data, "hours_to_spawn_gas") * 3600f;
        }

        private void Update()
        {
            if (!_initialized)
            {
                return;
            }

            UpdateProgress(Time.deltaTime);

            if (_panel != null)
            {
                // The panel receives the seconds remaining and the completed fraction from 0 to 1.
                _panel.UpdateStatus(_secondsToSpawnGas - _progressTimer, _progressTimer / _secondsToSpawnGas);
            }
        }

        public bool Use(PlayerViewController pvc = null)
        {
            PlayerViewController player = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel panel = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            _panel = panel.ShowWithParams(new System.Collections.Generic.Dictionary<string, object>() {
                { "custom_panel", "OilRefineryPanel" },
                { "custom_view_data", ModelsData.CustomPanelViews[ "oil_refinely_panel" ] }
            }) as OilRefineryPanel;
            _panel.SetData(_resultInventory);
            _panel.UpdateStatus(_secondsToSpawnGas - _progressTimer, _progressTimer / _secondsToSpawnGas);
            return true;
        }
        
        /// <summary>
        /// Several cells can be produced at once. With a 7200 s interval and 15000 s accumulated, 2
        /// cells are added and 600 s carry over.
        /// </summary>
        private void UpdateProgress(float seconds)
        {
            _progressTimer += seconds;
            if (_progressTimer >= _secondsToSpawnGas)
            {
                int fullTransferCount = (int)(_progressTimer / _secondsToSpawnGas);
                _progressTimer -= fullTransferCount * _secondsToSpawnGas;
                InventoryController.Add(_resultInventory, FactoryManager.ItemHolderFactory.GetItem("gasoline_cell", fullTransferCount));
            }
        }
    }
}
