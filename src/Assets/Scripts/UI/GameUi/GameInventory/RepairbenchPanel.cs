/*
 * Repair bench screen that shows the source and output inventories of a startable converter, its
 * status and the ingredients of a recipe. SetConverterObject stores the converter that the start
 * handler and every refresh read, so it has to be called first. Starting the converter refreshes
 * the panels and hides the start button while work is in progress. ShowRecipe shows or disables
 * the ingredient view depending on whether a recipe is given.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.GameUi.Craft;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class RepairbenchPanel : ItemConvertPanel
    {
        public InventorySlotsPanel SourceInventoryPanel;
        public InventorySlotsPanel OutputInventoryPanel;

        public ItemConvertStatusWidget ConvertStatusWidget;
        public CraftRecipeIngredientsView CraftRecipeView;

        public GameObject StartConvertButton;

        private IStartable _currentObject;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Only the start button has a listener; StopConvert is reached only when the caller
            // invokes it directly.
            UIEventListener.Get(StartConvertButton).onClick += StartConvert;

            SourceInventoryPanel.Initialize(null);
            OutputInventoryPanel.Initialize(null);

            CraftRecipeView.Initialize();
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


        /// <summary>
        /// The bench has no fuel panel, so fuelInventory is not used.
        /// </summary>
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

        public void ShowRecipe(Dictionary<string, int> recipeDictionary)
        {
            // A null or empty recipe disables the ingredient view instead of showing an empty
            // list.
            if (recipeDictionary == null || recipeDictionary.Count == 0)
            {
                CraftRecipeView.Disable(false);
            }
            else
            {
                CraftRecipeView.Enable();
                CraftRecipeView.SetItemRecipe(recipeDictionary, 1);
            }
        }

        private void UpdateConversionStatus()
        {
            var status = _currentObject.GetWorkStatus();
            // The start button is visible only while the converter is idle.
            StartConvertButton.SetActive(!status.OnProgress);
        }

        private void OnDestroy()
        {
            UIEventListener.Get(StartConvertButton).onClick -= StartConvert;
        }
    }
}
