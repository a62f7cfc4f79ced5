/*
 * Extends the consumer panel for an RGB lamp: besides choosing the parent switch, it shows one
 * color button per lamp color. The two show parameters are optional and handled independently.
 * "consumer" fills the consumption label, the switch list and the current switch, and "rgbLamp"
 * spawns color buttons into the grid. A button's background color carries its lamp color, and
 * clicking it sends that color to the lamp through SetColor.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.World.Technics;
using Models.Interactive.Electricity;
using Models.Interactive.Electricity.Base;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.Electricity
{
    public class RgbLampPanel : ElectricConsumerPanel
    {
        [SerializeField]
        private UIGrid _colorsGrid;
        
        /// <summary>
        /// Holds buttons in lamp color order, but only those whose ButtonController was found.
        /// </summary>
        private List<ButtonController> _colorButtons;

        private ElectricHomeRgbLampInteractive _rgbLamp;

        protected override void OnInitialize()
        {
            _electricityManager = ElectricityManager.Instance;

            _chooseSwitchWidget.Initialize();
            _chooseSwitchWidget.OnChoose += OnChooseHandler;

            if (ShowParams.ContainsKey("consumer"))
            {
                _consumer = ShowParams["consumer"] as ElectricConsumerComponent;

                if (_consumer != null)
                {
                    _consumptionAmount.text = _consumer.Consumption.ToString();
                    
                    RefreshList();

                    _chooseSwitchWidget.ChooseAlreadySelectedItem(_consumer.GetParentSwitchId());
                }
            }

            if (ShowParams.ContainsKey("rgbLamp"))
            {
                _rgbLamp = ShowParams["rgbLamp"] as ElectricHomeRgbLampInteractive;

                if (_rgbLamp != null)
                {
                    _colorButtons = new List<ButtonController>();
                    
                    // One button per entry in Colors: three colors give three buttons, minus any
                    // whose prefab failed to spawn.
                    foreach (var lampColor in _rgbLamp.Colors)
                    {
                        var spawnedButton = AssetResourcesManager.InstantiateFromReference("RgbColorButton", _colorsGrid.gameObject, true);

                        if (spawnedButton != null)
                        {
                            // A single shared handler serves every color button; the clicked
                            // GameObject tells them apart.
                            UIEventListener.Get(spawnedButton).onClick += OnChooseColorClicked;

                            var buttonController = spawnedButton.GetComponent<ButtonController>();
                            
                            if (buttonController != null)
                            {
                                _colorButtons.Add(buttonController);

                                // The sprite color is the only place the lamp color is kept;
                                // OnChooseColorClicked reads it back from here.
                                buttonController.BackgroundSprite.color = lampColor;
                            }
                        }
                    }

                    // Lays out the grid once, after every button has been added.
                    _colorsGrid.Reposition();
                }
            }
        }

        private void OnChooseColorClicked(GameObject go)
        {
            // The color comes from the clicked button's background sprite, not from an index into
            // Colors.
            _rgbLamp.SetColor(go.GetComponent<ButtonController>().BackgroundSprite.color);
        }
        
        private void OnDestroy()
        {
            // Clears all handlers on the switch widget so it no longer calls back into this
            // destroyed panel.
            _chooseSwitchWidget.OnChoose = null;
        }
    }
}
