/*
 * Control panel for an electric oven. It shows source and output slot panels and a conversion
 * status widget. Start and stop buttons drive the oven through its IStartable interface. A chooser
 * links the oven's electric switch to a control unit. SetConverterObject stores the oven and sets
 * button visibility from its work status. SetDataContext takes the switch and its electricity
 * manager, fills the chooser with control unit ids and preselects the current unit. Both must run
 * before the buttons, Refresh or the chooser are used, since those read the stored fields.
 */
using Assets.resources.Prefabs.UI.Widgets.ChooseWidget;
using Assets.Scripts.Controllers.InventoryData;
using Assets.Scripts.Controllers.World.Technics;
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.Models.Interactive.Electricity.Base.ControlUnit;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.UI.GameUi.Recipes;
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.GameInventory
{
    public class ElectricOvenPanel : ItemConvertPanel
    {
        public ChooseWidgetController ChooseWidget;
        public InventorySlotsPanel SourceInventoryPanel;
        public InventorySlotsPanel OutputInventoryPanel;
        public ItemConvertStatusWidget ConvertStatusWidget;
        public GameObject StartConvertButton;
        public GameObject StopConvertButton;
        public GameObject HelpButton;

        /// <summary>
        /// The oven set in SetConverterObject; start, stop and status checks all go through it.
        /// </summary>
        private IStartable _currentObject;
        private ElectricityManager _manager;
        /// <summary>
        /// The oven's switch, set in SetDataContext; chooser selections attach it to a control unit
        /// or detach it.
        /// </summary>
        private Models.Interactive.Electricity.Base.ElectricSwitchComponent _switch;
        private bool _refreshListFlag;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            ChooseWidget.Initialize();
            UIEventListener.Get(StartConvertButton).onClick += StartConvert;
            UIEventListener.Get(StopConvertButton).onClick += StopConvert;
            UIEventListener.Get(HelpButton).onClick += HelpButtonClicked;
            ChooseWidget.OnChoose += OnSelectionChanged;
            SourceInventoryPanel.Initialize();
            OutputInventoryPanel.Initialize();
            ConvertStatusWidget.Initialize();
        }

        public override void StartConvert(GameObject go)
        {
            // After starting, Refresh reads the work status again so Start hides and Stop shows.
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
        /// Only input and output are bound; the fuel inventory argument is ignored because this
        /// panel has no fuel slots.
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

        private void UpdateConversionStatus()
        {
            const bool progress = true;
            ItemProcessStatus itemProcessStatus = _currentObject.GetWorkStatus();
            StartConvertButton.SetActive(!itemProcessStatus.OnProgress);
            // Stop is shown exactly when OnProgress is true and Start exactly when it is false, so
            // only one of the two buttons is visible.
            StopConvertButton.SetActive(itemProcessStatus.OnProgress == progress);
        }

        void OnDestroy()
        {
            // Assigning null drops every handler on these listeners, not just the ones added in
            // OnInitialize.
            UIEventListener.Get(StartConvertButton).onClick = null;
            UIEventListener.Get(StopConvertButton).onClick = null;
            UIEventListener.Get(HelpButton).onClick = null;
        }

        private void HelpButtonClicked(GameObject go)
        {
            var recipesListDialogView = GameManager.DisplayManager.ShowDialogView("RecipesListDialogView") as UiRecipesListView;
            // Lists both oven and campfire recipes.
            recipesListDialogView.ShowRecipes(new[] { Models.ConversionRecipe.RecipeType.Oven, Models.ConversionRecipe.RecipeType.Campfire });
        }

        private void OnSelectionChanged(bool reselect, string selectedItem)
        {
            // Picking the already selected item again changes nothing.
            if (reselect)
                return;

            // "None" detaches the switch from its current control unit, if it has one.
            if (selectedItem == "None")
            {
                if (_switch.ParentEcu != null)
                {
                    _switch.ParentEcu.RemoveSwitch(_switch);
                }
                return;
            }

            // Other entries are control unit ids from RefreshList; an id the manager does not
            // return a unit for leaves the switch as it is.
            ElectricalControlUnitInteractive ecu = _manager.GetEcuById(selectedItem);
            if (ecu != null)
            {
                _switch.OnEcuChanged(ecu);
            }
        }

        private void RefreshList()
        {
            var lst = new System.Collections.Generic.List<string>();

            // Chooser items are the keys of ControlUnits, which are the ids that GetEcuById looks
            // up.
            foreach (System.Collections.Generic.KeyValuePair<string, ElectricalControlUnitInteractive> controlUnit in _manager.ControlUnits)
            {
                lst.Add(controlUnit.Key);
            }

            ChooseWidget.SetItems(lst);
        }

        public void SetDataContext(ElectricOvenInteractive dataContext)
        {
            _switch = dataContext.ElectricSwitchComponent;
            _manager = _switch.ElectricityManager;
            RefreshList();

            if (_switch.ParentEcu != null)
            {
                // Preselects the unit the switch already belongs to; with no parent unit, nothing
                // is preselected.
                ChooseWidget.ChooseItemForce(_switch.ParentEcu.Id);
            }
        }
    }
}
