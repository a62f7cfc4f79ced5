/*
 * Runs the garden bed conversion panel, with an input and an output inventory view plus a status
 * widget. SetConverterObject must be called before Refresh or StartConvert, because both use the
 * stored IStartable. Starting calls StartAction and then refreshes, and the start button is shown
 * only while the object's work status is not in progress.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.Farming
{
    public class GardenBedPanel : ItemConvertPanel
    {
        public InventorySlotsPanel SourceInventoryPanel;
        public InventorySlotsPanel OutputInventoryPanel;

        public ItemConvertStatusWidget ConvertStatusWidget;

        public GameObject StartConvertButton;

        private IStartable _currentObject;

        protected override void OnInitialize()
        {
            // Base initialization runs before the panel's own widgets are set up.
            base.OnInitialize();

            UIEventListener.Get(StartConvertButton).onClick += StartConvert;

            SourceInventoryPanel.Initialize(null);
            OutputInventoryPanel.Initialize(null);

            ConvertStatusWidget.Initialize();
        }

        public override void StartConvert(GameObject go)
        {
            _currentObject.StartAction();
            Refresh();

        }
        
        public override void SetConverterObject(IStartable mainObject)
        {
            _currentObject = mainObject;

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
            SourceInventoryPanel.Refresh();
            OutputInventoryPanel.Refresh();
            
            UpdateConversionStatus();
        }

        private void UpdateConversionStatus()
        {
            // OnProgress true hides the start button and false shows it, so a running conversion
            // offers no second start.
            StartConvertButton.SetActive(!_currentObject.GetWorkStatus().OnProgress);

        }

        private void OnDestroy()
        {
            UIEventListener.Get(StartConvertButton).onClick -= StartConvert;
        }
    }
}
