/*
 * Panel for a switch passed in ShowParams under "switch_interactive". It shows the line's power
 * consumption and lets the player connect the switch to one of the PCU ids listed by
 * ElectricityManager. When a parent PCU is set, the line label shows the line id; otherwise it
 * shows a localized "not connected" text. A choice calls SetPcu and rewrites the label.
 */
using Assets.resources.Prefabs.UI.Widgets.ChooseWidget;
using Controllers.World.Technics;
using Models.Interactive.Electricity.Base;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.Electricity
{
    public class ElectricSwitchPanel : UiBasePanelView
    {
        [SerializeField] private UILabel _switchLineIdLabel;
        [SerializeField] private UILabel _lineConsumptionLabel;
        [SerializeField] private ChooseWidgetController _chooseEcuWidget;

        private ElectricSwitchComponent _switchComponent;

        protected override void OnInitialize()
        {
            _chooseEcuWidget.Initialize();

            _chooseEcuWidget.OnChoose += OnChooseHandler;
            
            if ( ShowParams.ContainsKey( "switch_interactive" ) )
            {
                _switchComponent = ShowParams["switch_interactive"] as ElectricSwitchComponent;
                if ( _switchComponent != null )
                {
                    _lineConsumptionLabel.text = _switchComponent.CurrentPowerConsumption.ToString();
                    RefreshList();
                    string selectedEcu = _switchComponent.GetParentPcuId();
                    // A null or empty PCU id counts as not connected, and the chooser is left
                    // without a preselected item.
                    if ( !string.IsNullOrEmpty( selectedEcu ) )
                    {
                        // At init the label gets the bare line id, while a later choice writes it
                        // with the localized power-line prefix.
                        _switchLineIdLabel.text = _switchComponent.LineId;
                        _chooseEcuWidget.ChooseAlreadySelectedItem( selectedEcu );
                    }
                    else
                    {
                        _switchLineIdLabel.text = Localization.Get( "ui-not_connected_to_ecu" );
                    }
                }
            }
        }

        private void OnChooseHandler( string selectedItem )
        {
            _switchComponent.SetPcu( selectedItem );
            // Only the exact string "None" counts as disconnecting; any other choice shows "prefix
            // : line id" built from the switch's LineId after SetPcu.
            if ( selectedItem == "None" )
            {
                _switchLineIdLabel.text = Localization.Get( "ui-not_connected_to_ecu" );
            }
            else
            {
                _switchLineIdLabel.text = string.Format( "{0} : {1}", Localization.Get( "ui-power_line" ), _switchComponent.LineId );
            }
        }

        private void RefreshList( )
        {
            _chooseEcuWidget.SetItems( ElectricityManager.Instance.GetAllPcuIds() );
        }

        private void OnDestroy( )
        {
            // Assigning null removes every subscriber of the chooser, not only this panel's
            // handler.
            _chooseEcuWidget.OnChoose = null;
        }
    }
}
