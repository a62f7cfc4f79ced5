/*
 * Panel for an electric consumer passed in ShowParams under "consumer". It shows the consumer's
 * consumption and icon, and lets the player choose which switch powers it from all switch ids
 * known to ElectricityManager. A choice calls SetSwitch on the consumer, and the chooser starts on
 * the consumer's current parent switch. The choose handler is virtual, so derived panels can
 * override what a choice does.
 */
using Assets.resources.Prefabs.UI.Widgets.ChooseWidget;
using Controllers.World.Technics;
using Models.Interactive.Electricity.Base;
using Models.Items;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.Electricity
{
    public class ElectricConsumerPanel : UiBasePanelView
    {
        [SerializeField] protected UISprite _consumerIcon;
        [SerializeField] protected UILabel _consumptionAmount;
        [SerializeField] protected ChooseWidgetController _chooseSwitchWidget;
        

        protected ElectricityManager _electricityManager;
        protected ElectricConsumerComponent _consumer;

        protected override void OnInitialize()
        {
            _electricityManager = ElectricityManager.Instance;

            _chooseSwitchWidget.Initialize();
            _chooseSwitchWidget.OnChoose += OnChooseHandler;
            
            // If the key is missing or its value is not an ElectricConsumerComponent, the labels,
            // list and icon are left untouched.
            if ( ShowParams.ContainsKey( "consumer" ) )
            {
                _consumer = ShowParams["consumer"] as ElectricConsumerComponent;
                if ( _consumer != null )
                {
                    _consumptionAmount.text = _consumer.Consumption.ToString();
                    // The list is filled before ChooseAlreadySelectedItem so the current switch id
                    // can be found among the items.
                    RefreshList();
                    _chooseSwitchWidget.ChooseAlreadySelectedItem( _consumer.GetParentSwitchId() );

                    SetIcon();
                }
            }
        }

        private void SetIcon()
        {
            ItemBase iconItem = _consumer.GetItemBaseTemplate();

            // ItemBaseNull means the consumer has no template item, so the icon is hidden instead
            // of set.
            if ( iconItem != ItemBase.ItemBaseNull )
            {
                int size = _consumerIcon.height;
                _consumerIcon.spriteName = _consumer.GetItemBaseTemplate( ).BaseProperties.Icon;
                GameHelper.SetSpriteSizeByHeight( _consumerIcon, size, size );
            }
            else
            {
                _consumerIcon.enabled = false;
            }
        }

        protected virtual void OnChooseHandler( string selectedItem )
        {
            _consumer.SetSwitch( selectedItem );
        }

        protected void RefreshList()
        {
            _chooseSwitchWidget.SetItems( _electricityManager.GetAllSwitchIds() );
        }

        private void OnDestroy( )
        {
            // Assigning null removes every subscriber, not only this panel's handler.
            _chooseSwitchWidget.OnChoose = null;
        }
    }
}
