/*
 * Adds colour control to a home lamp that runs off an electric consumer. The chosen colour is kept
 * in _lastColor, which is the component's only save data. That colour is applied to both the light
 * and the lamp's light material while the consumer is Working; when it stops, both turn gray.
 * Using the lamp opens an inventory panel with this lamp and its consumer passed as arguments.
 */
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
using UI;
using UI.GameUi.GameInventory;
using UI.UiHelpScripts;
using UnityEngine;

namespace Models.Interactive.Electricity
{
    [RequireComponent(typeof(ElectricConsumerComponent))]
    public class ElectricHomeRgbLampInteractive : ElectricHomeLampInteractive, IBaseInteractive
    {
        /// <summary>
        /// Palette; its first entry is the fallback colour when no usable colour was restored.
        /// </summary>
        public List<Color> Colors;

        /// <summary>
        /// Gray and transparent black count as unset here; see OnObjectCreated.
        /// </summary>
        Color _lastColor;

        public override ComponentOfSaveModel GetModel()
        {
            RgbLampSaveModelComponent model = new RgbLampSaveModelComponent();
            model.LampColor = _lastColor;

            return model;
        }

        public override void SetModel(BaseComponentsSaveModel saveModel)
        {
            ComponentOfSaveModel data = saveModel.GetComponentByType(RgbLampSaveModelComponent.StringName);
            if (data != null)
            {
                RgbLampSaveModelComponent model = (RgbLampSaveModelComponent)data;

                // The colour is restored before base initialization and OnObjectCreated, so
                // OnObjectCreated applies the saved colour rather than the palette default.
                _lastColor = model.LampColor;
                // The template is fetched from the item pool by the save's template name, since
                // none is passed in.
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
            // The player is taken from the level manager; the pvc argument is not used.
            PlayerViewController player = _gameManager.DataManager.MainGameLogic.LevelManager.Player;
            PlayerInventoryInteractionPanel uiPanel = player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;

            Dictionary<string, object> customArgs = new Dictionary<string, object>();
            customArgs.Add("custom_panel", "RgbLampConsumerPanel");
            // Panel view data is looked up by the fixed key "rgb_lamp_consumer_panel".
            customArgs.Add("custom_view_data", ModelsManager.ModelsData.CustomPanelViews["rgb_lamp_consumer_panel"]);
            customArgs.Add("consumer", _electricConsumerComponent);
            customArgs.Add("rgbLamp", this);

            uiPanel.ShowWithParams(customArgs);
            return true;
        }

        public void SetColor(Color newColor)
        {
            // The 4-second tween runs only while the consumer is Working; otherwise the colour is
            // just stored, and OnStateChange applies it when the lamp starts.
            if (_electricConsumerComponent != null && _electricConsumerComponent.WorkState == DeviceWorkState.Working)
            {
                LightObject.DOColor(newColor, 4f);
                _lightMaterial.DOColor(newColor, 4f);
            }
            _lastColor = newColor;
        }

        void OnObjectCreated()
        {
            MeshRenderer objMesh = GetComponentInChildren<MeshRenderer>();
            if (objMesh != null)
            {
                _lightMaterial = GameHelper.GetMaterialByName(objMesh, "LampLightRGBMaterial");
            }

            // Gray and a default all-zero Color both mean no colour, so a saved gray is also
            // replaced by Colors[0].
            if (_lastColor != Color.gray && _lastColor != new Color(0, 0, 0, 0))
            {
                SetColor(_lastColor);
            }
            else if (Colors != null && Colors.Count > 0)
            {
                _lastColor = Colors[0];
                // Applied instantly rather than tweened: the palette colour when Working, gray
                // otherwise.
                LightObject.color = _lightMaterial.color = (_electricConsumerComponent != null && _electricConsumerComponent.WorkState == DeviceWorkState.Working) ? _lastColor : Color.gray;
            }
        }

        protected override void OnStateChange(DeviceWorkState workState)
        {
            if (workState == DeviceWorkState.Working)
            {
                LightOn();
                // Reapplies the remembered colour on every power-up, which is why SetColor stores
                // it even while the lamp is stopped.
                LightObject.color = _lightMaterial.color = _lastColor;
            }
            else if (workState == DeviceWorkState.Stopped)
            {
                LightOff();
                LightObject.color = _lightMaterial.color = Color.gray;
            }
        }
    }
}
