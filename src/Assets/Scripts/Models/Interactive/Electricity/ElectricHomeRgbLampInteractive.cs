/*
 * An RGB lamp that remembers one chosen color, shows it while its electric consumer is powered and
 * shows gray otherwise, and saves and restores that color. Use opens the player's inventory
 * interaction panel in its custom RGB mode, passing this lamp and its consumer. SetColor always
 * stores the color but tweens it only while powered. Initialize and SetModel both finish in
 * OnObjectCreated, and OnStateChanged reapplies the stored color or gray when power toggles.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.Interactive.Electricity.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;
using DG.Tweening;
using Assets.Scripts.Controllers.MainManagers;

namespace Assets.Scripts.Models.Interactive.Electricity
{
    [RequireComponent(typeof(ElectricConsumerComponent))]
    public class ElectricHomeRgbLampInteractive : ElectricHomeLampInteractive, IBaseInteractive
    {
        /// <summary>
        /// Palette. Only its first entry is read here, as the default when no usable color was
        /// stored.
        /// </summary>
        public List<Color> Colors;
        /// <summary>
        /// This color is shared by saving, SetColor and power changes; the default (0,0,0,0) counts
        /// as unset.
        /// </summary>
        private Color _lastColor;

        public override Models.SaveModels.NewSaveSystem.ComponentOfSaveModel GetModel()
        {
            var concreteDoorModel = new Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes.RgbLampSaveModelComponent();

            // The save component holds only the color.
            concreteDoorModel.LampColor = _lastColor;

            return concreteDoorModel;
        }

        public override void SetModel(Models.SaveModels.NewSaveSystem.BaseComponentsSaveModel saveModel)
        {
            var concreteDoorModel = saveModel.GetComponentByType(Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes.RgbLampSaveModelComponent.StringName);
            // Without an RGB component in the save, the lamp is neither initialized nor colored
            // here.
            if (concreteDoorModel != null)
            {
                var rgbLampModelComponent = (Models.SaveModels.NewSaveSystem.ComponentsSaveModelsTypes.RgbLampSaveModelComponent)concreteDoorModel;
                // The color is restored before base initialization so that OnObjectCreated applies
                // it instead of the default.
                _lastColor = rgbLampModelComponent.LampColor;
                base.Initialize(FactoryManager.ItemBasePool.GetItem(saveModel.TemplateName));
                OnObjectCreated();
            }
        }

        public override void Initialize(TemplateBase template)
        {
            base.Initialize(template);

            OnObjectCreated();

            _initialized = true;
        }

        public bool Use(PlayerViewController pvc = null)
        {
            var playerViewController = _gameManager.DataManager.MainGameLogic.LevelManager.Player;

            PlayerInventoryInteractionPanel currentPanel = playerViewController.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            currentPanel.ShowWithParams(new Dictionary<string, object>()
            {
                {"custom_panel", "RgbLampConsumerPanel"},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["rgb_lamp_consumer_panel"]},
                {"consumer", _electricConsumerComponent},
                {"rgbLamp", this }
            });
            return true;
        }

        public void SetColor(Color newColor)
        {
            if (_electricConsumerComponent != null
                && _electricConsumerComponent.State)
            {
                // Tweens over 4 seconds; when unpowered, only the stored color changes, and
                // OnStateChanged(true) shows it later.
                LightObject.DOColor(newColor, 4f);
                _lightMaterial.DOColor(newColor, 4f);
            }
            _lastColor = newColor;
        }

        private void OnObjectCreated()
       {
           // Gray and transparent black both mean no color, so a stored gray falls back to
           // Colors[0].
           if (_lastColor != Color.gray && _lastColor != new Color(0, 0, 0, 0))
            {
                SetColor(_lastColor);
           }
            else if (Colors != null && Colors.Count > 0)
            {
                _lastColor = Colors[0];
                // Powered shows Colors[0]; unpowered shows gray.
                LightObject.color = _lightMaterial.color = (_electricConsumerComponent != null && _electricConsumerComponent.State) ? _lastColor : Color.gray;
            }
       }

       protected override void OnStateChanged(bool state)
       {
           if (_lightMaterial == null)
           {
               // Takes the second material of the first child MeshRenderer, so it throws if that
               // renderer has fewer than two materials.
               _lightMaterial = GetComponentInChildren<MeshRenderer>().materials[1];
           }
           if (state)
           {

               LightOn();
               _lightMaterial.color = LightObject.color = _lastColor;
           }
           else
           {
               LightOff();
               _lightMaterial.color = LightObject.color = Color.gray;
           }

       }
   }
}
