/*
 * Extends the consumer panel for an RGB lamp. It sets up the inherited switch chooser and
 * consumption label from the "consumer" show parameter, then builds one color button for each
 * entry of the lamp's Colors, taken from the "rgbLamp" parameter. Each button is tinted with its
 * color, and a click reads that tint back and applies it to the lamp, so the sprite color itself
 * carries the choice.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Interactive.Electricity;
using Assets.Scripts.UI.UiHelpScripts;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Electricity
{
    public class RgbLampPanel : ElectricConsumerPanel
    {
        public UIGrid ColorsGrid;
        
        private List<ButtonController> _colorButtons;
        
        private ElectricHomeRgbLampInteractive _rgbLamp;

        /// <summary>
        /// The base OnInitialize is not called; the consumer setup is repeated here instead.
        /// </summary>
        protected override void OnInitialize()
        {
            _chooseSwitchWidget.Initialize();
            _chooseSwitchWidget.OnChoose += OnChooseHandler;

            if (ShowParams.ContainsKey("consumer") )
            {
                _consumer = ShowParams["consumer"] as Models.Interactive.Electricity.Base.ElectricConsumerComponent;
                if (_consumer != null)
                {
                    _electricityManager = _consumer.ElectricityManager;
                    _consumptionAmount.text = _consumer.Consumption.ToString();
                    RefreshList();
                    if (_consumer.ParentSwitch != null)
                    {
                        // Switches are identified in the chooser by LineId.
                        _chooseSwitchWidget.ChooseItemForce(_consumer.ParentSwitch.LineId);
                    }
                }
            }

            if (ShowParams.ContainsKey("rgbLamp"))
            {
                _rgbLamp = ShowParams["rgbLamp"] as ElectricHomeRgbLampInteractive;
                if (_rgbLamp != null)
                {
                    _colorButtons = new List<ButtonController>();
                    // A lamp with three colors yields three buttons parented to ColorsGrid, and
                    // Reposition lays them out once all are added.
                    foreach (var lampColor in _rgbLamp.Colors)
                    {
                        GameObject obj =
                            AssetResourcesManager.InstantiateFromReference("RgbColorButton", ColorsGrid.gameObject, true);
                        if (obj != null)
                        {
                            UIEventListener.Get(obj).onClick += OnChooseColorClicked;
                            var btnComponent = obj.GetComponent<ButtonController>();
                            if (btnComponent != null)
                            {
                                _colorButtons.Add(btnComponent);
                                btnComponent.BackgroundSprite.color = lampColor;
                            }
                        }
                    }

                    ColorsGrid.Reposition();
                }
            }
         
        }

        private void OnChooseColorClicked(GameObject go)
        {
            // No separate color table is kept: the clicked button's BackgroundSprite.color is the
            // value passed to SetColor.
            _rgbLamp.SetColor(go.GetComponent<ButtonController>().BackgroundSprite.color);
        }

        private void OnDestroy()
        {
            _chooseSwitchWidget.OnChoose = null;
            if (_colorButtons != null)
            {
                foreach (var colorButton in _colorButtons)
                {
                    // Assigning null clears every click handler on each tracked button.
                    UIEventListener.Get(colorButton.gameObject).onClick = null;
                }
            }
        }
    }
}
