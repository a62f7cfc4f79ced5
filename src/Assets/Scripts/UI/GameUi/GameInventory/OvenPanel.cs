/*
 * Drives an oven. Three InventorySlotsPanel children show the fuel, source and output inventories,
 * two widgets show conversion and fuel progress, and the start and stop buttons call into the
 * IStartable the panel was opened for. SetConverterObject binds that object, subscribes to its
 * model-view events and feeds the widgets, while SetInventories binds the three inventories. An
 * "on_progress_changed" event from the object re-reads its work status to toggle the buttons and
 * the work particles.
 */
using Controllers.InventoryData;
using Controllers.MainManagers.ModelViewEvent;
using Models.Interactive.Interfaces;
using UI.GameUi.Recipes;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    /// <summary>
    /// Panel for ovens item convert(resource-item fuel-item) logic.
    /// </summary>
    public class OvenPanel : ItemConvertPanel, IModelViewSubscriber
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
            // The base call runs first, so when the panel is shown with a "startable_object"
            // parameter, SetConverterObject runs before the buttons, child panels and widgets
            // below are initialized.
            base.OnInitialize();

            UIEventListener.Get(StartConvertButton).onClick += StartConvert;
            UIEventListener.Get(StopConvertButton).onClick += StopConvert;
            UIEventListener.Get(HelpButton).onClick += HelpButtonClicked;


            FuelInventoryPanel.Initialize();
            SourceInventoryPanel.Initialize();
            OutputInventoryPanel.Initialize();

            ConvertStatusWidget.Initialize();
            FuelStatusWidget.Initialize();


        }

        public override void StartConvert(GameObject go)
        {
            // Both buttons act on the stored object, so SetConverterObject has to have run before
            // either is pressed.
            _currentObject.StartAction();
        }

        public override void StopConvert(GameObject go)
        {
            _currentObject.StopAction();
        }


        /// <summary>
        /// Sets active object that panel was opened from.
        /// </summary>
        /// <param name="mainObject"></param>
        public override void SetConverterObject(IStartable mainObject)
        {
            _currentObject = mainObject;
            // Paired with the unsubscribe in OnDestroy.
            _currentObject.GetModelViewEventLink().Subscribe(this);
            ConvertStatusWidget.SetStatusData(_currentObject);
            FuelStatusWidget.SetStatusData(_currentObject);

            UpdateConversionStatus();
        }

        /// <summary>
        /// Sets panels inventory slots.
        /// </summary>
        /// <param name="fuelInventory"></param>
        /// <param name="inputInventory"></param>
        /// <param name="outputInventory"></param>
        public override void SetInventories(Inventory fuelInventory, Inventory inputInventory, Inventory outputInventory)
        {
            // Each SetInventory call also registers its inventory as the player's slave inventory,
            // so after these three calls the output inventory is the registered one.
            FuelInventoryPanel.SetInventory(fuelInventory);
            SourceInventoryPanel.SetInventory(inputInventory);
            OutputInventoryPanel.SetInventory(outputInventory);
        }

        /// <summary>
        /// Refreshes panels status and progress.
        /// </summary>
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

        void OnDestroy()
        {
            if (_currentObject != null)
            {
                _currentObject.GetModelViewEventLink().Unsubscribe(this);
            }

        }

        private void UpdateConversionStatus()
        {
            bool enabled = true;

            var status = _currentObject.GetWorkStatus();

            var emission = OnWorkParticles.emission;
            // Work particles emit only while the object reports progress.
            emission.enabled = status.OnProgress;

            // Exactly one of the start and stop buttons is visible at a time.
            StartConvertButton.SetActive(!status.OnProgress);
            StopConvertButton.SetActive(status.OnProgress == enabled);
        }

        private void HelpButtonClicked(GameObject go)
        {
            var recipesWindow = GameManager.DisplayManager.ShowDialogView("RecipesListDialogView") as UiRecipesListView;
            // The help button opens the recipe list filtered to oven recipes.
            recipesWindow.ShowRecipes(Models.ConversionRecipe.RecipeType.Oven);
        }
    }
}
