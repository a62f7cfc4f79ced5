/*
 * Panel that holds the engine and fuel widgets for one boat. On initialize it reads a
 * GlobalBoatController from ShowParams under "model" and passes it to both widgets. If that entry
 * is not a boat controller, the root is hidden.
 */
using UI.UiBaseControllers;
using UnityEngine;
using Controllers;
using Controllers.Map;

namespace UI.GameUi.TransportUiScripts
{
	public class BoatPanel : UiBasePanelView
	{
		public BoatEngineWidget EngineWidget;
		public BoatGastankWidget GastankWidget;

		private GlobalBoatController _boatController;

		protected override void OnInitialize()
		{
			if (ShowParams != null)
			{
				var controller = ShowParams["model"] as GlobalBoatController;
				if (controller != null)
				{
					SetBoatController(controller);
				}
				else
				{
					Root.SetActive(false);
				}
			}
		}

		public void SetBoatController(GlobalBoatController boatController)
		{
			_boatController = boatController;
			// Each widget gets the controller before its Initialize call.
			EngineWidget.SetBoatController(_boatController);
			EngineWidget.Initialize();
			GastankWidget.SetBoatController(_boatController);
			GastankWidget.Initialize();
		}
	}
}
