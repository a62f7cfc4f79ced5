/*
 * Shows and controls a wall switch through the ElectricSwitchComponent on the same GameObject.
 * Either Initialize or SetModel caches the component, subscribes to its model-view events and
 * paints the indicator once. After that, each "switch_state_changed" message repaints it. A normal
 * use toggles the switch, and a long tap opens the switch panel for the level's player. The
 * indicator colour shows power and activity: red with no power, green when powered and on, gray
 * when powered and off.
 */
using Controllers;
using Controllers.Characters.PlayerControllers;
using Controllers.InventoryData;
using Controllers.MainManagers;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.Base;
using Controllers.World.Technics;
using Models.Interactive.Electricity.Base;
using Models.Interactive.Electricity.Base.ControlUnit;
using Models.Interactive.Interfaces;
using Models.SaveModels.NewSaveSystem;
using Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes;
using System;
using System.Collections.Generic;
using UI.GameUi.GameInventory;
using UI.UiHelpScripts;
using UnityEngine;

namespace Models.Interactive.Electricity
{
    [RequireComponent(typeof(ElectricSwitchComponent))]
    public class ElectricSwitchInteractive : GameObjectIndependentComponent, IModelViewSubscriber, IBaseInteractive, ILongTapInteractive
    {
        /// <summary>
        /// The renderer is searched by name for the "SwitchPowerIndicator" material that gets
        /// recoloured.
        /// </summary>
        public MeshRenderer SwitchRenderer;

        GameManager _gameManager;
        ElectricSwitchComponent _switchComponent;

        public override ComponentOfSaveModel GetModel()
        {
            return new ElectricSwitchInteractiveSaveModelComponent();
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
            _switchComponent = GetComponent<ElectricSwitchComponent>();
            _switchComponent.ModelViewEventLink.Subscribe(this);
            // Paints the indicator for the current state, since messages only report changes that
            // come later.
            OnSwitchStateChange();
        }

        public bool Use(PlayerViewController pvc = null)
        {
            // Only toggles the component; the indicator is repainted in OnSwitchStateChange when a
            // state message arrives.
            _switchComponent.Switch();
            return true;
        }

        public void ByLongTapUse()
        {
            // Long tap takes no player argument, so the panel opens for the level's current
            // player.
            PlayerViewController player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel uiPanel = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            Dictionary<string, object> customArgs = new Dictionary<string, object>();
            customArgs.Add("custom_panel", "ElectricSwitchPanel");
            customArgs.Add("custom_view_data", ModelsManager.ModelsData.CustomPanelViews["electric_switch_panel"]);
            customArgs.Add("switch_interactive", _switchComponent);            

            uiPanel.ShowWithParams(customArgs);
        }

        public void OnNewMessage(string type, object body = null)
        {
            if (type == "switch_state_changed")
            {
                OnSwitchStateChange();
            }
        }

        void OnSwitchStateChange()
        {
            // If the renderer has no material with this name, the colour is left unchanged.
            Material mat = GameHelper.GetMaterialByName(SwitchRenderer, "SwitchPowerIndicator");
            if (mat != null)
            {
                if(_switchComponent.PowerState == DevicePowerState.NoPower)
                {
                    mat.color = Color.red;
                }
                else if(_switchComponent.PowerState == DevicePowerState.HasPower)
                {
                    // With power, only OnState and OffState set a colour; any other activity state
                    // keeps the previous one.
                    if(_switchComponent.ActivityState == DeviceActivityState.OnState)
                    {
                        mat.color = Color.green;
                    }
                    else if(_switchComponent.ActivityState == DeviceActivityState.OffState)
                    {
                        mat.color = Color.gray;
                    }
                }
            }
        }

        public override void OnManualDestroy()
        {
            // The null check covers teardown of a switch whose setup never ran.
            if (_switchComponent != null)
            {
                _switchComponent.ModelViewEventLink.Unsubscribe(this);
            }
        }
    }
}
