/*
 * Tanning rack window built on ItemConvertPanel, with source and output inventory panels, a status
 * widget and start and stop buttons. SetConverterObject binds the panel to the rack and subscribes
 * it to the rack's model-view events. Each "on_progress_changed" message refreshes the buttons so
 * that exactly one is visible: start while idle, stop while working. The rack must be set before
 * the buttons are used or Refresh runs.
 */
using Controllers;
using Controllers.InventoryData;
using UnityEngine;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.Base;
using Models;
using Models.Interactive;
using Models.Interactive.Interfaces;
using UI.UiHelpScripts;

namespace UI.GameUi.GameInventory
{
    public class TanningRackPanel : ItemConvertPanel, IModelViewSubscriber
    {
        
        public InventorySlotsPanel SourceInventoryPanel;
        public InventorySlotsPanel OutputInventoryPanel;
        public ItemConvertStatusWidget ConvertStatusWidget;
        
        public GameObject StartConvertButton;
        public GameObject StopConvertButton;
        
        private IStartable _currentObject;
        
        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            UIEventListener.Get(StartConvertButton).onClick += StartConvert;
            UIEventListener.Get(StopConvertButton).onClick += StopConvert;

            SourceInventoryPanel.Initialize();
            OutputInventoryPanel.Initialize();
            
            ConvertStatusWidget.Initialize();
        }

        public override void StartConvert(GameObject go)
        {
            _currentObject.StartAction();
        }

        public override void StopConvert(GameObject go)
        {
            _currentObject.StopAction();
        }

        public override void SetConverterObject(IStartable mainObject)
        {
            _currentObject = mainObject;
            _currentObject.GetModelViewEventLink().Subscribe(this);
            ConvertStatusWidget.SetStatusData(_currentObject);
            UpdateConversionStatus();
        }

        public override void SetInventories(Inventory fuelInventory, Inventory inputInventory, Inventory outputInventory)
        {
            SourceInventoryPanel.SetInventory(inputInventory);
            OutputInventoryPanel.SetInventory(outputInventory);
        }

        public override void Refresh()
        {
            UpdateConversionStatus();
        }

        private void OnDestroy()
        {
            // Removes the subscription made in SetConverterObject.
            if (_currentObject != null)
            {
                _currentObject.GetModelViewEventLink().Unsubscribe(this);
            }
        }

        private void UpdateConversionStatus()
        {
            bool enabled = true;
            ItemProcessStatus status = _currentObject.GetWorkStatus();
            // When OnProgress is true, the stop button shows and the start button hides; when it
            // is false, the reverse happens.
            StartConvertButton.SetActive(!(bool) status.OnProgress);
            StopConvertButton.SetActive((bool) status.OnProgress == enabled);
        }

        public void OnNewMessage(string type, object body = null)
        {
            if (type == "on_progress_changed")
            {
                Refresh();
            }
        }
    }
}
