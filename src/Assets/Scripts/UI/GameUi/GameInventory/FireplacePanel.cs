/*
 * Fireplace panel with a fuel slot panel, a fuel status widget, start and stop buttons, and a
 * particle system that emits while the fireplace works. SetConverterObject stores the fireplace
 * and reads its status. The buttons start or stop it and then call Refresh, which redraws the fuel
 * slots and updates the buttons and particles from GetWorkStatus. SetConverterObject must run
 * before the buttons or Refresh are used.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Interactive.Interfaces;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class FireplacePanel : ItemConvertPanel
    {
        public InventorySlotsPanel FuelInventoryPanel;
        public GameObject StartConvertButton;
        public GameObject StopConvertButton;
        public ItemConvertFuelStatusWidget FuelStatusWidget;
        public ParticleSystem OnWorkParticles;

        private IStartable _currentObject;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            UIEventListener.Get(StartConvertButton).onClick += StartConvert;
            UIEventListener.Get(StopConvertButton).onClick += StopConvert;
            FuelInventoryPanel.Initialize();
            FuelStatusWidget.Initialize();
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
            FuelStatusWidget.SetStatusData(_currentObject);
            UpdateConversionStatus();
        }

        /// <summary>
        /// Only fuel is shown; the input and output inventories passed in are ignored.
        /// </summary>
        public override void SetInventories(Inventory fuelInventory, Inventory inputInventory, Inventory outputInventory)
        {
            FuelInventoryPanel.SetInventory(fuelInventory);
        }

        public override void Refresh()
        {
            FuelInventoryPanel.Refresh();
            UpdateConversionStatus();
        }

        private void UpdateConversionStatus()
        {
            const bool progress = true;
            ItemProcessStatus itemProcessStatus = _currentObject.GetWorkStatus();
            // EmissionModule is a struct view onto the particle system, so setting enabled on this
            // local copy still changes the particles.
            ParticleSystem.EmissionModule em = OnWorkParticles.emission;
            em.enabled = itemProcessStatus.OnProgress;
            StartConvertButton.SetActive(!itemProcessStatus.OnProgress);
            // Exactly one of Start and Stop is visible, following OnProgress.
            StopConvertButton.SetActive(itemProcessStatus.OnProgress == progress);
        }

        void OnDestroy()
        {
            // Removes only the two handlers added in OnInitialize.
            UIEventListener.Get(StartConvertButton).onClick -= StartConvert;
            UIEventListener.Get(StopConvertButton).onClick -= StopConvert;
        }

    }
}
