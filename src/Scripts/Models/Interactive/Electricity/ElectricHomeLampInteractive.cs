/*
 * Drives a lamp's look from the ElectricConsumerComponent on the same GameObject. Either
 * Initialize or SetModel runs the setup: it caches the consumer, subscribes to its model-view
 * events, takes the lamp's glow material and applies the consumer's current state. After that,
 * "consumer_state_changed" messages turn the Light object and the material colour on or off. Use
 * opens the consumer's panel for the level's player, and OnManualDestroy removes the subscription.
 */
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.Base;
using Controllers.World.Technics;
using DG.Tweening;
using Models.Interactive.Electricity.Base;
using Models.Interactive.Electricity.Base.ControlUnit;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using System.Collections.Generic;
using UI.GameUi.GameInventory;
using UI.UiHelpScripts;
using UnityEngine;

namespace Models.Interactive.Electricity
{
    /// <summary>
    /// This attribute ensures GetComponent in OnObjectCreated finds a consumer on the same
    /// GameObject.
    /// </summary>
    [RequireComponent(typeof(ElectricConsumerComponent))]
    public class ElectricHomeLampInteractive : GameObjectIndependentComponent, IModelViewSubscriber, IBaseInteractive
    {
        /// <summary>
        /// Switched on and off with the lamp; while on, its colour also tints the glow material.
        /// </summary>
        public Light LightObject;

        protected Material _lightMaterial;
        protected GameManager _gameManager;
        protected ElectricConsumerComponent _electricConsumerComponent;
        /// <summary>
        /// Set to true once OnObjectCreated has finished.
        /// </summary>
        protected bool _initialized;

        public override ComponentOfSaveModel GetModel()
        {
            // The lamp's look is not saved; SetModel ignores the save data and rebuilds it from
            // the consumer's state.
            return new ElectricHomeLampInteractiveSaveModelComponent();
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            OnObjectCreated();
        }

        public override void Initialize(TemplateBase template)
        {
            OnObjectCreated();
        }

        void OnObjectCreated()
        {
            _gameManager = GameManager.Instance;
            _electricConsumerComponent = GetComponent<ElectricConsumerComponent>();
            _electricConsumerComponent.ModelViewEventLink.Subscribe(this);

            // Uses the second material of the first MeshRenderer in the children, so that renderer
            // needs at least two materials or this index throws.
            _lightMaterial = GetComponentInChildren<MeshRenderer>().materials[1];

            // The light is switched off first, and the state sync below switches it back on if the
            // consumer is working.
            if (LightObject.gameObject.activeSelf)
            {
                LightObject.gameObject.SetActive(false);
            }

            // Applies the consumer's present state right away, because messages only report
            // changes that come later.
            OnStateChange(_electricConsumerComponent.WorkState);
            _initialized = true;
        }

        public void OnNewMessage(string type, object body = null)
        {
            if (type == "consumer_state_changed")
            {
                OnStateChange((DeviceWorkState)body);
            }
        }

        /// <summary>
        /// States other than Working and Stopped leave the light and the material as they are.
        /// </summary>
        protected virtual void OnStateChange(DeviceWorkState workState)
        {
            if (workState == DeviceWorkState.Working)
            {
                LightOn();
            }
            else if (workState == DeviceWorkState.Stopped)
            {
                LightOff();
            }
        }

        public void LightOn()
        {
            LightObject.gameObject.SetActive(true);
            _lightMaterial.color = LightObject.color;
        }

        public void LightOff()
        {
            LightObject.gameObject.SetActive(false);
            _lightMaterial.color = Color.gray;
        }

        public bool Use(PlayerViewController pvc = null)
        {
            // The pvc argument is ignored; the panel always opens for the level's current player.
            PlayerViewController player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel uiPanel = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            Dictionary<string, object> customArgs = new Dictionary<string, object>();
            customArgs.Add("custom_panel", "ElectricConsumerPanel");
            customArgs.Add("custom_view_data", ModelsManager.ModelsData.CustomPanelViews["ecu_panel"]);
            customArgs.Add("consumer", _electricConsumerComponent);

            uiPanel.ShowWithParams(customArgs);
            return true;
        }

        public override void OnManualDestroy()
        {
            // The null check covers teardown of a lamp whose setup never ran.
            if (_electricConsumerComponent != null)
            {
                _electricConsumerComponent.ModelViewEventLink.Unsubscribe(this);
            }
        }
    }
}
