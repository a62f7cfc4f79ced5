/*
 * Makes an object a generator whose Power and FuelConsumption come from its item template's
 * ElectricProperties. Both creation paths register it with ElectricityManager and leave it
 * Stopped, so a loaded generator does not resume running by itself; the save keeps only the parent
 * control unit's Id. A loaded generator holds that Id until RestoreLink resolves it through the
 * manager. SetPcu keeps at most one parent unit, leaving the old one before adding itself to the
 * new unit's generators. Starting and stopping switch the smoke particles and play sounds.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.World.Technics;
using Models.Interactive.Electricity.Base.ControlUnit;
using Models.Interactive.Interfaces;
using Models.Items;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using UnityEngine;

namespace Models.Interactive.Electricity.Base
{
    public class ElectricGeneratorInteractive : GameObjectIndependentComponent, IBaseInteractive
    {
        public DeviceWorkState WorkState { get; private set; }
        
        public float Power { get; private set; }
        public float FuelConsumption { get; private set; }
        
        /// <summary>
        /// Null when Initialize receives a template that is not an ItemBase.
        /// </summary>
        public ItemBase Item { get; private set; }

        /// <summary>
        /// Activated and played only while the generator works, and hidden when it stops.
        /// </summary>
        public ParticleSystem SmokeParticles;

        private ElectricityManager _electricityManager;

        private PowerControlUnitInteractive _parentPcu;
        private string _parentIdFromModel;


        /// <summary>
        /// Saves only the parent Id, or none when the generator is unlinked.
        /// </summary>
        public override ComponentOfSaveModel GetModel()
        {
            ElectricGeneratorSaveModelComponent saveModel = new ElectricGeneratorSaveModelComponent();
            saveModel.EcuId = _parentPcu != null ? _parentPcu.Id : "none";
            
            return saveModel;
        }
        
        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            ComponentOfSaveModel componentOfSaveModel = 
                saveModel.GetComponentByType(ElectricGeneratorSaveModelComponent.StringName);
            
            if (componentOfSaveModel != null)
            {
                ElectricGeneratorSaveModelComponent electricGeneratorData =
                    componentOfSaveModel as ElectricGeneratorSaveModelComponent;

                // The Id is only stored here; RestoreLink makes the link later.
                _parentIdFromModel = electricGeneratorData.EcuId;
                Item = FactoryManager.ItemBasePool.GetItem(saveModel.TemplateName);

                // Template values are applied first, so Power and FuelConsumption are set before
                // the generator is registered.
                ApplyTemplateData();
                OnObjectCreated();
            }
        }
        
        public override void Initialize(TemplateBase item)
        {
            Item = item as ItemBase;
            
            ApplyTemplateData();
            OnObjectCreated();
        }

        /// <summary>
        /// Each call registers the generator with the manager and resets WorkState to Stopped.
        /// </summary>
        private void OnObjectCreated()
        {
            _electricityManager = ElectricityManager.Instance;
            
            _electricityManager.AddGenerator(this);

            WorkState = DeviceWorkState.Stopped;
        }
        
        /// <summary>
        /// With no template, an error is logged and Power and FuelConsumption stay 0.
        /// </summary>
        private void ApplyTemplateData()
        {
            if (Item != null)
            {
                Power = Item.ElectricProperties.Power;
                FuelConsumption = Item.ElectricProperties.FuelConsumption;
            }
            else
            {
                Debug.LogError("Generator template wasnt set");
            }
        }
        
        #region Control link to ECU

        public void RestoreLink()
        {
            SetPcu(_parentIdFromModel);
        }

        /// <summary>
        /// Clears the reference without calling RemoveGenerator on the unit.
        /// </summary>
        public void EraseLinkToPcu()
        {
            _parentPcu = null;
        }

        #endregion
        
        /// <summary>
        /// Empty string when unlinked, whereas GetModel writes none.
        /// </summary>
        public string GetParentPcuId()
        {
            if (_parentPcu != null)
            {
                return _parentPcu.Id; 
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A tap opens the generator panel, and the interaction is always reported as handled.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            ShowGeneratorPanel();
            return true;
        }

        /// <summary>
        /// Opens the panel through the player's inventory interaction panel and passes this
        /// generator under the model key.
        /// </summary>
        private void ShowGeneratorPanel()
        {
            PlayerViewController playerViewController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            
            Dictionary <string, object> modelsList = new Dictionary<string, object>()
            {
                { "custom_panel", "GeneratorPanel" },
                { "model", this },
                { "custom_view_data", ModelsManager.ModelsData.CustomPanelViews["generator_view"] }
            };
            
            playerViewController.PlayerUiController.GameScreenView
                .PlayerInventoryInteractionPanel.ShowWithParams(modelsList);
        }

        /// <summary>
        /// Acts only on a Working generator, so repeated calls do not replay the stop sound or
        /// touch the particles.
        /// </summary>
        public void StopGenerator()
        {
            if (WorkState == DeviceWorkState.Working)
            {
                WorkState = DeviceWorkState.Stopped;
                SmokeParticles.Stop();
                SmokeParticles.gameObject.SetActive(false);
                SoundManager.Instance.PlayGameFx("stop_generator");
            }
        }
        
        /// <summary>
        /// Acts only on a Stopped generator, so repeated calls do not restart the particles or
        /// replay the sound.
        /// </summary>
        public void StartGenerator()
        {
            if (WorkState == DeviceWorkState.Stopped)
            {
                WorkState = DeviceWorkState.Working; 
                SmokeParticles.gameObject.SetActive(true);
                SmokeParticles.Play();
                SoundManager.Instance.PlayGameFx("start_generator");
            }
        }

        /// <summary>
        /// Looks the unit up by Id; if the manager returns null, the other overload disconnects the
        /// generator.
        /// </summary>
        public void SetPcu(string pcuId)
        {
            SetPcu(_electricityManager.GetPcuById(pcuId));
        }
        
        /// <summary>
        /// Relinking to the current unit does nothing, so the generator is never added twice.
        /// </summary>
        public void SetPcu(PowerControlUnitInteractive newPcu)
        {
            if (newPcu != null)
            {
                if (newPcu == _parentPcu)
                    return;
                ConnectToNewPcu(newPcu);
            }
            else
            {
                DisconnectFromCurrentPcu();
            }
        }

        private void ConnectToNewPcu(PowerControlUnitInteractive newPcu)
        {
            DisconnectFromCurrentPcu();
            
            _parentPcu = newPcu;
            _parentPcu.AddGenerator(this);
        }

        private void DisconnectFromCurrentPcu()
        {
            if (_parentPcu != null)
            {
                _parentPcu.RemoveGenerator(this);
                _parentPcu = null;
            }
        }

        /// <summary>
        /// Leaves its control unit before unregistering from the manager.
        /// </summary>
        public override void OnManualDestroy()
        {
            DisconnectFromCurrentPcu();
            _electricityManager.RemoveGenerator(this);
        }
    }
}
