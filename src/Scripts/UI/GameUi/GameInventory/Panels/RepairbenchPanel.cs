/*
 * Repair bench window built on ItemConvertPanel, with source and output inventory panels, a status
 * widget, a recipe view and a start button. SetConverterObject links the panel to the bench,
 * subscribes it to the bench's model-view events and draws the status. Each "on_progress_changed"
 * message then calls Refresh, which hides the start button while work is in progress.
 * SetConverterObject must run before StartConvert, StopConvert or Refresh, since all of them use
 * _currentObject.
 */
using UnityEngine;
using System.Collections.Generic;
using Controllers;
using Controllers.InventoryData;
using Controllers.MainManagers.ModelViewEvent;
using Controllers.World.Base;
using Models;
using Models.Interactive;
using Models.Interactive.Interfaces;
using UI.GameUi.Craft;

namespace UI.GameUi.GameInventory
{
    public class RepairbenchPanel : ItemConvertPanel, IModelViewSubscriber
    {
        public InventorySlotsPanel SourceInventoryPanel;
        public InventorySlotsPanel OutputInventoryPanel;
        public ItemConvertStatusWidget ConvertStatusWidget;
        public CraftRecipeIngredientsView CraftRecipeView;
        
        public GameObject StartConvertButton;
        
        /// <summary>
        /// The bench object. It is held until destroy, where the subscription is removed.
        /// </summary>
        private IStartable _currentObject;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            UIEventListener.Get(StartConvertButton).onClick += StartConvert;

            SourceInventoryPanel.Initialize();
            OutputInventoryPanel.Initialize();
            CraftRecipeView.Initialize();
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

        public void ShowRecipe(Dictionary<string, int> recipeDictionary)
        {
            // A null or empty recipe disables the view; otherwise the view is enabled and filled
            // with the recipe.
            if (recipeDictionary == null || recipeDictionary.Count == 0)
            {
                CraftRecipeView.Disable();
            }
            else
            {
                CraftRecipeView.Enable();
                CraftRecipeView.SetItemRecipe(recipeDictionary, 1);
            }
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
            if (_currentObject != null)
            {
                _currentObject.GetModelViewEventLink().Unsubscribe(this);
            }
        }

        private void UpdateConversionStatus()
        {
            ItemProcessStatus status = _currentObject.GetWorkStatus();
            // The start button is offered only while the bench is not working.
            StartConvertButton.SetActive(!(bool) status.OnProgress);            
        }
    }
}
