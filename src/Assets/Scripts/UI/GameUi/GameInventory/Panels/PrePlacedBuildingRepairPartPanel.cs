/*
 * Repair view for one part of a pre-placed building. It shows the part's localized name, its
 * condition as a fill bar, up to four required resource icons and an inventory panel for inputs.
 * The owner supplies data through SetInventory and SetRepairPartData and listens on
 * OnRepairClicked; the panel itself only forwards the button press.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.InventoryData;
using Models.Items;
using UI.UiBaseControllers;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.GameInventory
{
    
    public class PrePlacedBuildingRepairPartPanel: UiBasePanelView
    {

        public GameObject RepairButton;
        public UILabel Title;
        
        public InventorySlotsPanel InputInventoryPanel;
        
        public UISprite ConditionProgressSprite;
        
        public UIGrid ResourceGrid;

        public UISprite RepairResource1;
        public UISprite RepairResource2;
        public UISprite RepairResource3;
        public UISprite RepairResource4;

        /// <summary>
        /// Invoked on each repair button press. If it is null, the press does nothing.
        /// </summary>
        public System.Action OnRepairClicked;
        
        protected override void OnInitialize()
        {
            UIEventListener.Get(RepairButton).onClick += OnRepairButtonClicked;
            InputInventoryPanel.Initialize();
        }

        public void SetInventory(Inventory sourceInventory)
        {
            InputInventoryPanel.SetInventory(sourceInventory);
            InputInventoryPanel.Refresh();
        }

        public void SetRepairPartData(string name, float condition, Dictionary<ItemBase, float> resources)
        {
            RefreshCondition(condition);
            ShowResourcesToRepair(resources);
            Title.text = Localization.Get(name);
            
        }

        public void RefreshCondition(float condition)
        {
            // fillAmount is a 0–1 fraction, so condition is used directly as that fraction. The
            // input inventory is redrawn along with it.
            ConditionProgressSprite.fillAmount = condition;
            InputInventoryPanel.Refresh();
        }

        private void ShowResourcesToRepair(Dictionary<ItemBase, float> resources)
        {
            // Only the keys are used; the float amounts are not displayed. Resources appear in the
            // dictionary's enumeration order.
            List<ItemBase> resourceList = new List<ItemBase>();
            
            foreach (ItemBase item in resources.Keys)
            {
                resourceList.Add(item);
            }

            // There are four fixed icon slots. With two resources, the first two show and the last
            // two are hidden; resources past the fourth are not shown.
            ChangeResourceIconVisible(RepairResource1, resourceList.Count > 0 ? resourceList[0] : null);
            ChangeResourceIconVisible(RepairResource2, resourceList.Count > 1 ? resourceList[1] : null);
            ChangeResourceIconVisible(RepairResource3, resourceList.Count > 2 ? resourceList[2] : null);
            ChangeResourceIconVisible(RepairResource4, resourceList.Count > 3 ? resourceList[3] : null);
            
            // Repositions after the toggling so hidden entries leave no gaps.
            ResourceGrid.Reposition();
        }
    
        private void OnRepairButtonClicked(GameObject go)
        {
            if (OnRepairClicked != null)
            {
                OnRepairClicked();
            }
        }

        private void ChangeResourceIconVisible(UISprite icon, ItemBase item = null)
        {

            // The icon's parent object is toggled, so its whole entry is hidden along with it.
            icon.transform.parent.gameObject.SetActive(item != null);
            if (item != null)
            {
                icon.SetSprite(item.BaseProperties.Icon);
            }
        }
    }
}
