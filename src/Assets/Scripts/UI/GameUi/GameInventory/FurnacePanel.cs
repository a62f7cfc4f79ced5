/*
 * Furnace panel with fuel, source and output slot panels, a conversion status widget and a fuel
 * status widget. It also has start and stop buttons, a help button listing furnace recipes, and
 * particles that emit while the furnace works. SetInventories binds the three inventories, and
 * SetConverterObject stores the furnace and hands it to both status widgets. Refresh redraws the
 * slots, then updates the buttons and particles from the furnace's work status. Start and stop act
 * on the stored furnace and refresh at once, so SetConverterObject must be called before them.
 */
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.GameUi.Recipes;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class FurnacePanel : ItemConvertPanel
    {
        public InventorySlotsPanel FuelInventoryPanel;
        public InventorySlotsPanel SourceInventoryPanel;
        public InventorySlotsPanel OutputInventoryPanel;
        public ItemConvertStatusWidget ConvertStatusWidget;
        public ItemConvertFuelStatusWidget FuelStatusWidget;
        public GameObject StartConvertButton;
        public GameObject StopConvertButton;
        public GameObject HelpBUtton;
        public ParticleSystem OnWorkParticles;

        private IStartable _currentObject;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            UIEventListener.Get(StartConvertButton).onClick += StartConvert;
            UIEventListener.Get(StopConvertButton).onClick += StopConvert;
            // The field HelpBUtton is wired here and unwired in OnDestroy under the same name.
            UIEventListener.Get(HelpBUtton).onClick += HelpClicked;
            FuelInventoryPanel.Initialize();
            SourceInventoryPanel.Initialize();
            OutputInventoryPanel.Initialize();
            ConvertStatusWidget.Initialize();
            FuelStatusWidget.Initialize();
        }

        private void HelpClicked(GameObject go)
        {
            var recipesListDialogView = GameManager.DisplayManager.ShowDialogView("RecipesListDialogView") as UiRecipesListView;
            // Shows only furnace recipes, unlike the oven panel, which also lists campfire
            // recipes.
            recipesListDialogView.ShowRecipes(new[] { Models.ConversionRecipe.RecipeType.Furnace });
        }

        public override void StartConvert(GameObject go)
        {
            _currentObject.StartAction();
            // Refresh reads the work status again so the buttons and particles show the new state.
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
            // Both widgets get the same furnace object.
            ConvertStatusWidget.SetStatusData(_currentObject);
            FuelStatusWidget.SetStatusData(_currentObject);
            UpdateConversionStatus();
        }

        public override void SetInventories(Inventory fuelInventory, Inventory inputInventory, Inventory outputInventory)
        {
            // The fuel, input and output arguments go to the panels in the same order.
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

        private void UpdateConversionStatus()
        {
            const bool progress = true;
            ItemProcessStatus itemProcessStatus = _currentObject.GetWorkStatus();
            ParticleSystem.EmissionModule em = OnWorkParticles.emission;
            // Particles run only while OnProgress is true; the EmissionModule is a struct wrapper,
            // so writing its enabled flag changes the particle system itself.
            em.enabled = itemProcessStatus.OnProgress;
            StartConvertButton.SetActive(!itemProcessStatus.OnProgress);
            // Start is visible while idle and Stop while working, never both.
            StopConvertButton.SetActive(itemProcessStatus.OnProgress == progress);
        }

        void OnDestroy()
        {
            UIEventListener.Get(StartConvertButton).onClick -= StartConvert;
            UIEventListener.Get(StopConvertButton).onClick -= StopConvert;
            // Unsubscribes exactly the three handlers added in OnInitialize.
            UIEventListener.Get(HelpBUtton).onClick -= HelpClicked;
        }

    }
}
