/*
 * Oven screen that shows fuel, source and output inventories for a startable converter, with
 * status widgets, start and stop buttons and a particle effect that runs while it works.
 * SetConverterObject stores the converter that every button handler and refresh reads, so it has
 * to be called before any of them. StartConvert and StopConvert forward to the converter and then
 * call Refresh, which redraws the three inventory panels and recomputes the work status. The help
 * button opens the recipes dialog filtered to oven and campfire recipes.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.ConversionRecipe;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.GameUi.Recipes;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class OvenPanel : ItemConvertPanel
    {
        public InventorySlotsPanel FuelInventoryPanel;
        public InventorySlotsPanel SourceInventoryPanel;
        public InventorySlotsPanel OutputInventoryPanel;

        public ItemConvertStatusWidget ConvertStatusWidget;
        public ItemConvertFuelStatusWidget FuelStatusWidget;

        public GameObject StartConvertButton;
        public GameObject StopConvertButton;
        public GameObject HelpButton;

        public ParticleSystem OnWorkParticles;

        private IStartable _currentObject;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // These listeners are removed again in OnDestroy with the same method references.
            UIEventListener.Get(StartConvertButton).onClick += StartConvert;
            UIEventListener.Get(StopConvertButton).onClick += StopConvert;

            UIEventListener.Get(HelpButton).onClick += HelpButtonClicked;

            // The three slot panels are initialized with no parameters here; their inventories are
            // supplied later through SetInventories.
            FuelInventoryPanel.Initialize(null);
            SourceInventoryPanel.Initialize(null);
            OutputInventoryPanel.Initialize(null);

            ConvertStatusWidget.Initialize();
            FuelStatusWidget.Initialize();
        }

        public override void StartConvert(GameObject go)
        {
            // Refresh runs after the action so the buttons and particles reflect the converter's
            // new state at once.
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

            // Both widgets read their data from the same converter that the buttons control.
            ConvertStatusWidget.SetStatusData(_currentObject);
            FuelStatusWidget.SetStatusData(_currentObject);

            UpdateConversionStatus();
        }


        /// <summary>
        /// Each inventory goes to its own panel, in the order fuel, source, output.
        /// </summary>
        public override void SetInventories(Inventory fuelInventory, Inventory inputInventory, Inventory outputInventory)
        {
            FuelInventoryPanel.SetInventory(fuelInventory);
            SourceInventoryPanel.SetInventory(inputInventory);
            OutputInventoryPanel.SetInventory(outputInventory);
        }

        public override void Refresh()
        {
            FuelInventoryPanel.Refresh();
            SourceInventoryPanel.Refresh();
            OutputInventoryPanel.Refresh();

            UpdateConversionStatus();
        }

        /// <summary>
        /// The particles emit only while the converter reports OnProgress. The start button shows
        /// only when it is idle and the stop button only when it is working, so exactly one of them
        /// is visible.
        /// </summary>
        private void UpdateConversionStatus()
        {
            // Comparing OnProgress with this constant gives the same result as OnProgress itself.
            const bool IS_ON_WORK = true;

            var status = _currentObject.GetWorkStatus();

            var emission = OnWorkParticles.emission;
            emission.enabled = status.OnProgress;

            StartConvertButton.SetActive(!status.OnProgress);
            StopConvertButton.SetActive(status.OnProgress == IS_ON_WORK);
        }

        private void OnDestroy()
        {
            UIEventListener.Get(StartConvertButton).onClick -= StartConvert;
            UIEventListener.Get(StopConvertButton).onClick -= StopConvert;

            UIEventListener.Get(HelpButton).onClick -= HelpButtonClicked;
        }

        private void HelpButtonClicked(GameObject go)
        {
            var recipesListView = GameManager.DisplayManager.ShowDialogView("RecipesListDialogView", null) as UiRecipesListView;
            // The dialog lists two recipe types, oven and campfire.
            recipesListView.ShowRecipes(new RecipeType[] { RecipeType.Oven, RecipeType.Campfire });
        }
    }
}
