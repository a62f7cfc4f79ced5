/*
 * Drives the garden bed screen: a source and an output inventory panel, a conversion status widget
 * and a start button. SetConverterObject must be called after initialize and before the start
 * button or Refresh is used, because both read _currentObject. Once set, the panel subscribes to
 * the object's model-view events, and each "on_progress_changed" message refreshes the start
 * button, which is hidden while work is in progress. Clicking the button calls StartAction on the
 * object, and destroying the panel unsubscribes it.
 */
using Controllers.InventoryData;
using Controllers.MainManagers.ModelViewEvent;
using Models.Interactive.Interfaces;
using UI.GameUi.GameInventory;
using UnityEngine;

namespace UI.GameUi.Farming
{
    public class GardenBedPanel : ItemConvertPanel, IModelViewSubscriber
    {
        public InventorySlotsPanel SourceInventoryPanel;

        public InventorySlotsPanel OutputInventoryPanel;

        public ItemConvertStatusWidget ConvertStatusWidget;

        public GameObject StartConvertButton;

        private IStartable _currentObject;
        
        protected override void OnInitialize()
        {
            base.OnInitialize();
            
            UIEventListener.Get(StartConvertButton).onClick += StartConvert;

            // Both panels start with no inventory; the real ones arrive later through
            // SetInventories.
            SourceInventoryPanel.Initialize(null);
            OutputInventoryPanel.Initialize(null);
            ConvertStatusWidget.Initialize();
        }

        public override void StartConvert(GameObject go)
        {
            _currentObject.StartAction();
        }
        
        public override void SetConverterObject(IStartable mainObject)
        {
            _currentObject = mainObject;

            // From here on OnNewMessage receives this object's messages, until OnDestroy
            // unsubscribes.
            _currentObject.GetModelViewEventLink().Subscribe(this);
            
            ConvertStatusWidget.SetStatusData(_currentObject);
            
            UpdateConversionStatus();
        }

        /// <summary>
        /// fuelInventory is ignored; only the input and output inventories are shown.
        /// </summary>
        public override void SetInventories(Inventory fuelInventory, Inventory inputInventory, Inventory outputInventory)
        {
            SourceInventoryPanel.SetInventory(inputInventory);
            OutputInventoryPanel.SetInventory(outputInventory);
        }

        public override void Refresh()
        {
            UpdateConversionStatus();
        }

        public void OnNewMessage(string type, object body = null)
        {
            if (type == "on_progress_changed")
            {
                Refresh();
            }
        }

        private void OnDestroy()
        {
            // Covers a panel destroyed before SetConverterObject was ever called.
            if (_currentObject != null)
            {
                _currentObject.GetModelViewEventLink().Unsubscribe(this);
            }
        }
        
        private void UpdateConversionStatus()
        {
            // The button is visible only while OnProgress is false, so a running conversion cannot
            // be started again from here.
            StartConvertButton.SetActive(!_currentObject.GetWorkStatus().OnProgress);
        }
    }
}
