/*
 * Ties a switch model to the ElectricSwitchComponent on the same object. A normal use toggles the
 * switch through Switch(true), and a long tap opens the switch panel. Setup runs from both
 * Initialize and SetModel. It subscribes to OnSwitchStateChanged and calls the handler once, so
 * the renderer shows green for an on state and red for an off state from the start. GetModel
 * returns a new switch save component without copying any values into it.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Models.Interactive.Electricity.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;

namespace Assets.Scripts.Models.Interactive.Electricity
{
    /// <summary>
    /// RequireComponent makes Unity add an ElectricSwitchComponent alongside this one, which the
    /// GetComponent call during setup relies on.
    /// </summary>
    [RequireComponent(typeof(ElectricSwitchComponent))]
    public class ElectricSwitchInteractive : GameObjectIndependentComponent, IBaseInteractive, ILongTapInteractive
    {
        public MeshRenderer SwitchRenderer;

        private GameManager _gameManager;
        private ElectricSwitchComponent _switchComponent;


        public override Models.SaveModels.NewSaveSystem.ComponentOfSaveModel GetModel()
        {
            return new Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes.ElectricSwitchInteractiveSaveModelComponent();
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
            _switchComponent = GetComponent<ElectricSwitchComponent>();
            _switchComponent.OnSwitchStateChanged += OnSwitchStateChanged;

            // The handler is invoked by hand once, so the color matches the state that exists
            // before any change event.
            OnSwitchStateChanged(_switchComponent);
        }

        public bool Use(PlayerViewController pvc = null)
        {
            // The toggle itself is done by the switch component. Any color change comes through
            // the handler subscribed during setup.
            _switchComponent.Switch(true);
            return true;
        }

        /// <summary>
        /// Opens the ElectricSwitchPanel with view data from the "electric_switch_panel" key and
        /// hands it the switch component.
        /// </summary>
        public void ByLongTapUse()
        {
            var playerViewController = _gameManager.DataManager.MainGameLogic.LevelManager.Player;

            PlayerInventoryInteractionPanel currentPanel = playerViewController.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            currentPanel.ShowWithParams(new System.Collections.Generic.Dictionary<string, object>()
            {
                {"custom_panel", "ElectricSwitchPanel"},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["electric_switch_panel"]},
                {"switch_interactive", _switchComponent}
            });
        }

        private void OnSwitchStateChanged(ElectricSwitchComponent electricSwitchComponent)
        {
            // Reads the state from the cached component, not from the argument. Unity's material
            // property gives this renderer its own copy, so other switches keep their colors.
            SwitchRenderer.material.color = _switchComponent.State ? Color.green : Color.red;
        }
    }
}
