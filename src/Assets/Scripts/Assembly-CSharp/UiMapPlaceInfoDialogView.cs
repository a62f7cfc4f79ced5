/*
 * Shows a map destination. On init it reads the origin and target places, the transport, the fuel
 * amount and the travel manager from ShowParams, then shows either the fuel cost with a travel
 * button or a warning. A travel click passes the place, the transport and the cost to the travel
 * manager, then closes the dialog.
 */
using Controllers.InventoryData;
using Controllers.Map;
using Controllers.World.GlobalWorldScripts;
using Models;
using UI.GameUi.Craft;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameDialogs
{
	public class UiMapPlaceInfoDialogView : UiBaseDialogView
	{
		[SerializeField]
		private GameObject _closeButton;

		[SerializeField]
		private GameObject _startTravelButton;

		[SerializeField]
		private UILabel _placeTitleLabel;

		[SerializeField]
		private CraftRecipeItemView _fuelItemView;

		[SerializeField]
		private GameObject _travelWidget;

		[SerializeField]
		private GameObject _warningWidget;

		private GlobalBoatController _currentTransport;

		private GlobalMapPlace _currentPlace;

		private int _needFuelAmount;

		private GlobalTravelManager _globalTravelManager;

		protected override void OnInitialize()
		{
			UIEventListener.Get(_closeButton).onClick += OnCloseButtonClicked;
			UIEventListener.Get(_startTravelButton).onClick += OnStartTravelButtonClicked;
			// Both place entries are required, and without them the dialog closes at once; the
			// manager, transport and fuel entries are optional and default to null, null and 0.
			if (ShowParams != null && ShowParams.ContainsKey("map_place_data") && ShowParams.ContainsKey("from_map_place_data"))
			{
				if (ShowParams.ContainsKey("travel_manager"))
				{
					_globalTravelManager = (ShowParams["travel_manager"] as GlobalTravelManager);
				}
				GlobalBoatController globalBoatController = null;
				if (ShowParams.ContainsKey("current_player_transport"))
				{
					globalBoatController = (ShowParams["current_player_transport"] as GlobalBoatController);
				}
				int num = 0;
				if (ShowParams.ContainsKey("player_fuel_amount"))
				{
					// A direct unbox, so this entry must hold a boxed int.
					num = (int)ShowParams["player_fuel_amount"];
				}
				ShowPlaceInfo(ShowParams["from_map_place_data"] as GlobalMapPlace, ShowParams["map_place_data"] as GlobalMapPlace, globalBoatController, num);
			}
			else
			{
				Close();
			}
		}

		private void ShowPlaceInfo(GlobalMapPlace fromPlace, GlobalMapPlace toPlace, GlobalBoatController currentTransport, int fuelAmount)
		{
			_currentPlace = toPlace;
			_currentTransport = currentTransport;
			_placeTitleLabel.text = Localization.Get(toPlace.PlaceData.LocalizedName);
			// The travel widget appears only when there is a transport and the destination scene
			// differs from the origin's; the warning covers having no transport or being in the
			// same scene.
			if (_currentTransport != null && fromPlace.PlaceData.SceneName != toPlace.PlaceData.SceneName)
			{
				_warningWidget.SetActive(false);
				_travelWidget.SetActive(true);
				// The cost is looked up by the origin's scene name, so the same destination can
				// cost different amounts from different places.
				_needFuelAmount = toPlace.PlaceData.GetTravelCostFormPlace(fromPlace.PlaceData.SceneName);
				_fuelItemView.SetItem(FactoryManager.ItemBasePool.GetItem("gasoline_cell"), _needFuelAmount, fuelAmount);
				// For example, a cost of 3 with 5 fuel shows the button; with 2 fuel it stays
				// hidden.
				_startTravelButton.SetActive(_needFuelAmount <= fuelAmount);
			}
			else
			{
				_warningWidget.SetActive(true);
				_travelWidget.SetActive(false);
			}
		}

		private void OnCloseButtonClicked(GameObject go)
		{
			Close();
		}

		private void OnStartTravelButtonClicked(GameObject go)
		{
			// Without a place or a travel manager, the click only closes the dialog.
			if (_currentPlace != null && _globalTravelManager != null)
			{
				_globalTravelManager.StartTravel(_currentPlace, _currentTransport, _needFuelAmount);
			}
			Close();
		}
	}
}
