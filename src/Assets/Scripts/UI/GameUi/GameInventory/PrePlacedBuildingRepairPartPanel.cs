/*
 * Repair panel for one part of a pre-placed building. It shows the part's localized name, a
 * condition fill, an input inventory and up to four icons for the resources the repair needs. The
 * repair button calls the OnRepairClicked callback, which the owner assigns. RefreshCondition also
 * refreshes the input panel, so it can be called after each repair step.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.UiBaseControllers;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class PrePlacedBuildingRepairPartPanel : UiBasePanelView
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
        /// The owner sets this callback; if it is null, clicking the button does nothing.
        /// </summary>
        public System.Action OnRepairClicked;

        protected override void OnInitialize()
        {
            UIEventListener.Get(RepairButton).onClick += OnRepairButtonClicked;

            InputInventoryPanel.Initialize(null);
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
            // condition is used as a fill fraction, so 0.25 shows a quarter-full bar.
            ConditionProgressSprite.fillAmount = condition;
            InputInventoryPanel.Refresh();
        }

        private void ShowResourcesToRepair(Dictionary<ItemBase, float> resources)
        {
            // The keys are copied into a list so they can be read by index. Their order follows
            // the dictionary's enumeration order.
            var resourceArr = new List<ItemBase>();

            foreach (var item in resources.Keys)
            {
                resourceArr.Add(item);
            }

            // There are four icon slots. With two resources, icons 1 and 2 are shown and icons 3
            // and 4 are hidden; any resources after the fourth are not shown.
            ChangeResourceIconVisible(RepairResource1, resourceArr.Count <= 0 ? null : resourceArr[0]);
            ChangeResourceIconVisible(RepairResource2, resourceArr.Count <= 1 ? null : resourceArr[1]);
            ChangeResourceIconVisible(RepairResource3, resourceArr.Count <= 2 ? null : resourceArr[2]);
            ChangeResourceIconVisible(RepairResource4, resourceArr.Count <= 3 ? null : resourceArr[3]);

            // The grid is laid out again after the icons' visibility changes.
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
            // The icon's parent object is toggled, so any frame around the sprite is hidden along
            // with it.
            icon.transform.parent.gameObject.SetActive(item == null ? false : true);
            if (item != null)
            {
                icon.spriteName = item.BaseProperties.Icon;
            }
        }
    }
}
