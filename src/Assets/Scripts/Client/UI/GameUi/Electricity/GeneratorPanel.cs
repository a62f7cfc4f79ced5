/*
 * Shows an electric generator's power and fuel consumption and lets the player attach it to one of
 * the known Pcu ids through a choose widget. On initialize the widget is set up and subscribed,
 * and the generator is read from the "model" show parameter. The widget is then filled from
 * ElectricityManager's Pcu ids and the generator's current parent is preselected. Each later
 * choice is passed to the generator through SetPcu.
 */
using Assets.resources.Prefabs.UI.Widgets.ChooseWidget;
using Controllers.World.Technics;
using Models.Interactive.Electricity.Base;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.Electricity
{
    public class GeneratorPanel : UiBasePanelView
    {
        [SerializeField]
        private UILabel _powerAmount;
        [SerializeField]
        private UILabel _fuelConsumptionAmount;
        [SerializeField]
        private ChooseWidgetController _chooseEcuWidget;

        /// <summary>
        /// Stays null when "model" is missing or is not an ElectricGeneratorInteractive; the labels
        /// and list are then left untouched.
        /// </summary>
        private ElectricGeneratorInteractive _generator;

        protected override void OnInitialize()
        {
            _chooseEcuWidget.Initialize();
            _chooseEcuWidget.OnChoose += OnChooseHandler;

            if (ShowParams.ContainsKey("model"))
            {
                _generator = ShowParams["model"] as ElectricGeneratorInteractive;

                if (_generator != null)
                {
                    RefreshList();

                    _powerAmount.text = _generator.Power.ToString();
                    _fuelConsumptionAmount.text = _generator.FuelConsumption.ToString();

                    // Comes after RefreshList so the parent id can be matched against the items
                    // just set.
                    _chooseEcuWidget.ChooseAlreadySelectedItem(_generator.GetParentPcuId());
                }
            }
        }

        private void OnChooseHandler(string selectedItem)
        {
            _generator.SetPcu(selectedItem);
        }

        private void RefreshList()
        {
            _chooseEcuWidget.SetItems(ElectricityManager.Instance.GetAllPcuIds());
        }
    
        private void OnDestroy()
        {
            // Assigning null drops every handler on the widget's delegate, not just this panel's.
            _chooseEcuWidget.OnChoose = null;
        }
    }
}
