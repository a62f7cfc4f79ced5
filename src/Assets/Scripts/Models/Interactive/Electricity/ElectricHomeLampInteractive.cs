/*
 * Drives a lamp's light and glowing material from the on/off state of the
 * ElectricConsumerComponent on the same object, and opens that consumer's panel when the player
 * uses the lamp. Setup runs from both Initialize (new object) and SetModel (loaded object). Setup
 * subscribes to the consumer's OnStateChanged event and applies the current state at once, so the
 * lamp looks right before any change event fires. GetModel returns a new lamp save component
 * without copying any values into it, so after a load the visuals come from the consumer's state
 * alone.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive.Electricity.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;
using Assets.Scripts.Controllers.MainManagers;

namespace Assets.Scripts.Models.Interactive.Electricity
{
    /// <summary>
    /// RequireComponent makes Unity add an ElectricConsumerComponent alongside this one, so the
    /// GetComponent call during setup finds it.
    /// </summary>
    [RequireComponent(typeof(ElectricConsumerComponent))]
    public class ElectricHomeLampInteractive : GameObjectIndependentComponent, IBaseInteractive
    {
        public Light LightObject;


        /// <summary>
        /// Tinted to match the light when on and gray when off.
        /// </summary>
        protected Material _lightMaterial;

        protected GameManager _gameManager;

        protected ElectricConsumerComponent _electricConsumerComponent;

        protected bool _initialized;

        public override Models.SaveModels.NewSaveSystem.ComponentOfSaveModel GetModel()
        {
            return new Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes.ElectricHomeLampInteractiveSaveModelComponent();
        }

        public override void SetModel(Models.SaveModels.NewSaveSystem.BaseComponentsSaveModel saveModel)
        {
            OnObjectCreated();
        }

        public override void Initialize(TemplateBase template)
        {
            OnObjectCreated();
        }

        private void OnObjectCreated()
        {
            _gameManager = GameManager.Instance;


            _electricConsumerComponent = GetComponent<ElectricConsumerComponent>();
            // Takes the second material of the first MeshRenderer found on this object or its
            // children, so that renderer needs at least two materials. In Unity, reading materials
            // gives per-renderer copies, so the tint affects only this lamp.
            _lightMaterial = GetComponentInChildren<MeshRenderer>().materials[1];


            // The light starts hidden here; the call after the subscription then shows or hides it
            // to match the consumer.
            if (LightObject.gameObject.activeSelf)
            {
                LightObject.gameObject.SetActive(false);
            }

            _electricConsumerComponent.OnStateChanged += OnStateChanged;
            // Applies the present state once, because the event only reports later changes.
            OnStateChanged(_electricConsumerComponent.State);

            _initialized = true;
        }

        /// <summary>
        /// True lights the lamp and false turns it off. It is virtual so derived lamps can react
        /// differently.
        /// </summary>
        protected virtual void OnStateChanged(bool state)
        {
            if (state)
            {
                LightOn();
            }
            else
            {
                LightOff();
            }
        }

        public void LightOn()
        {
            LightObject.gameObject.SetActive(true);
            // Copies the light's color onto the mesh material, so the fitting appears to glow in
            // the same color as the light.
            _lightMaterial.color = LightObject.color;
        }

        public void LightOff()
        {
            LightObject.gameObject.SetActive(false);
            _lightMaterial.color = Color.gray;
        }

        /// <summary>
        /// Opens the interaction panel for the level's current player rather than the passed
        /// argument. The panel is named ElectricConsumerPanel, its view data is looked up under
        /// "ecu_panel", and it receives this lamp's consumer component. The method always returns
        /// true.
        /// </summary>
        public bool Use(PlayerViewController pvc = null)
        {
            var playerViewController = _gameManager.DataManager.MainGameLogic.LevelManager.Player;

            PlayerInventoryInteractionPanel currentPanel = playerViewController.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            currentPanel.ShowWithParams(new Dictionary<string, object>()
            {
                {"custom_panel", "ElectricConsumerPanel"},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["ecu_panel"]}, 
                {"consumer", _electricConsumerComponent}
            });

            return true;
        }
    }
}
