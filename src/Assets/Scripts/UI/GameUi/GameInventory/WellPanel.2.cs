/*
 * Shows a converter object's input and output inventories with start and stop controls and a
 * status widget. SetConverterObject supplies the IStartable that every start, stop and refresh
 * acts on, so it must be set before the buttons are used or Refresh is called. SetInventories
 * binds the two slot panels, and only the input and output inventories are displayed. After each
 * start or stop, the panel refreshes both slot panels and works out again which button to show
 * from the object's work status.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class WellPanel : ItemConvertPanel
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
            SourceInventoryPanel.Initialize(null);
            OutputInventoryPanel.Initialize(null);
            ConvertStatusWidget.Initialize();
        }

        public override void StartConvert(GameObject go)
        {
            _currentObject.StartAction();
            Refresh();
        }

        public override void StopConvert(GameObject go)
        {
            _currentObject.StopAction();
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
            const bool status = true;
            var workAndFuelStatus = _currentObject.GetWorkStatus();
            // Exactly one of the two buttons is active: while OnProgress is true only Stop shows,
            // otherwise only Start.
            StartConvertButton.SetActive(!workAndFuelStatus.OnProgress);
            StopConvertButton.SetActive(workAndFuelStatus.OnProgress == status);
        }

        /// <summary>
        /// Removes the same handlers added in OnInitialize, so the button listeners stop calling
        /// into a destroyed panel.
        /// </summary>
        private void OnDestroy()
        {
            UIEventListener.Get(StartConvertButton).onClick -= StartConvert;
            UIEventListener.Get(StopConvertButton).onClick -= StopConvert;
        }
    }
}
