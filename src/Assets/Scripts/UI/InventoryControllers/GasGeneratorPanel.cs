/*
 * Panel for a gas generator, built on the inventory box panel. Init wires the charge and
 * start/stop buttons. SetGenerator binds a generator, shows its main inventory and initializes the
 * power line, consumption and fuel views. It must be called before either button is used, because
 * both handlers read the bound generator.
 */
using Assets.Scripts.Models.Interactive;
using Assets.Scripts.UI.Electricity;
using UnityEngine;

namespace Assets.Scripts.UI.InventoryControllers
{
	public class GasGeneratorPanel : InventoryBoxPanel
	{
		public GeneratorPowerLineView PowerLineView;
		public GeneratorLineConsumptionView LineConsumptionView;
		public GeneratorFuelView FuelView;
		public GameObject ChargeButton;
		public GameObject StartStopButton;
		public Color StartColor;
		public Color StopColor;

		private GasGeneratorInteractive _gasGenerator;

		public override void Init(Controllers.GameManager gameManager)
		{
			base.Init(gameManager);

			UIEventListener.Get(ChargeButton).onClick += ChargeGeneratorClicked;
			UIEventListener.Get(StartStopButton).onClick += StartStopGeneratorClicked;
		}

		public void SetGenerator(GasGeneratorInteractive gasGenerator)
		{
			_gasGenerator = gasGenerator;
			SetInventory(_gasGenerator.MainInventory);
			PowerLineView.Init(_gasGenerator);
			LineConsumptionView.Init(_gasGenerator);
			FuelView.Init(_gasGenerator);
		}

		public void ChargeGeneratorClicked(GameObject go)
		{
			_gasGenerator.ChargeGenerator(null);
		}

		public void StartStopGeneratorClicked(GameObject go)
		{
			// Toggles the generator, then redraws the button from the new IsWorking state.
			_gasGenerator.StartStopGenerator(null);
			UpdateStartStopInfo();
		}

		public void UpdateStartStopInfo()
		{
			// A stopped generator shows StartColor and the start text. A running one shows
			// StopColor and the stop text.
			StartStopButton.GetComponentInChildren<UISprite>().color = !_gasGenerator.IsWorking ? StartColor : StopColor;
			StartStopButton.GetComponentInChildren<UILabel>().text = Localization.Get(!_gasGenerator.IsWorking ? "ui-start_generator" : "ui-stop_generator");
		}

        private void OnDestroy()
        {
            // Removes the same handlers that Init added.
            UIEventListener.Get(ChargeButton).onClick -= ChargeGeneratorClicked;
            UIEventListener.Get(StartStopButton).onClick -= StartStopGeneratorClicked;
        }
	}
}
