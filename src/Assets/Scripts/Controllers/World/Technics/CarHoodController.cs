/*
 * Car hood part that opens the car condition panel when used and plays or stops the engine sound
 * to follow the engine's state. Initialize takes the engine from the car view's global model,
 * subscribes to its state change and applies the current state once, so the sound matches before
 * the first change. OnDestroy removes that subscription.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Controllers.World.Base;
using Controllers.World.Technics.TransportCustomization;
using Models;
using Models.Interactive.Interfaces;
using UnityEngine;

namespace Controllers.World.Technics
{
	public class CarHoodController : MonoBehaviour, IBaseInteractive, IWorldHint
	{
		[SerializeField]
		public AudioSource EngineSound;

		private SceneCarViewController _carViewController;

		private GasEngineController _engine;

		private bool _isWorking;
		
		public void Initialize(SceneCarViewController carViewController)
		{
			_carViewController = carViewController;
			_engine = _carViewController.GetGlobalModel().EngineController;
			
			_engine.OnStateChangedAction += OnEngineWorkStateChange;
			
			// Calling the handler at once syncs the sound with an engine that is already running.
			OnEngineWorkStateChange();
		}
		
		public bool Use(PlayerViewController pvc = null)
		{
			// Only a player-driven use opens the panel; without a player it reports no
			// interaction.
			if (pvc == null)
				return false;

			var playerInventory = pvc.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
			var viewData = new Dictionary<string, object>();
			// The panel is chosen by the custom_panel key, and the car view and the hood's panel
			// view data go along as the model.
			viewData.Add("custom_panel", "CarConditionPanel");
			viewData.Add("model", _carViewController);
			viewData.Add("custom_view_data", ModelsManager.ModelsData.CustomPanelViews["carhood_panel"]);
			playerInventory.ShowWithParams(viewData);

			return true;
		}
		
		public string GetHint()
		{
			return Localization.Get("vehicle-part-carhood");
		}

		private void OnEngineWorkStateChange()
		{
			// The cached flag follows each engine state change.
			_isWorking = _engine.IsWorking;

			if (_isWorking)
			{
				OnEngineStart();
			}
			else
			{
				OnEngineStop();
			}
		}

		public void OnEngineStart()
		{
			EngineSound.Play();
		}

		public void ManualUpdate()
		{
			if (_isWorking)
			{
			}
		}

		public void OnEngineStop()
		{
			EngineSound.Stop();
		}

		private void OnDestroy()
		{
			// Guarded because Initialize may never have run.
			if (_engine != null)
			{
				_engine.OnStateChangedAction -= OnEngineWorkStateChange;
			}
		}
	}
}
