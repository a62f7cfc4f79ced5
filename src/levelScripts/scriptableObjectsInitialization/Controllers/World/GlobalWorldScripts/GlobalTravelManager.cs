/*
 * Opens the travel dialog for a clicked map place and carries out the trip the dialog confirms.
 * ShowTravelDialog passes itself into the dialog's parameters so the dialog can call StartTravel
 * back. StartTravel saves, pays fuel from inventory and then the boat tank, moves player and boat
 * to the destination and loads its scene. A close callback records when the dialog closed, which
 * throttles reopening.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.Map;
using UI.UiBaseControllers;
using UnityEngine;


namespace Controllers.World.GlobalWorldScripts
{
    public class GlobalTravelManager
    {
        private GlobalWorldController _globalWorldController;
        /// <summary>
        /// Time.time of the last dialog close; ShowTravelDialog refuses to open within one second
        /// of it.
        /// </summary>
        private float _lastClosedDialogTime;
        private UiBaseDialogView _currentTravelDialog;
        #region MyRegion

        public GlobalTravelManager(GlobalWorldController globalWorldController)
        {
            _globalWorldController = globalWorldController;
        }

        #endregion

        #region MyRegion

        public void ShowTravelDialog(GlobalMapPlace place)
        {
            // Skips when a dialog is held, when one closed at most 1.0 seconds ago (closed at
            // 10.2, a click at 11.0 is refused, at 11.3 allowed), or when the player already
            // stands at the clicked place.
            if (_currentTravelDialog != null || Time.time - _lastClosedDialogTime <= 1.0f || _globalWorldController.PlayerController.CurrentPlaceOnGlobalMap == place)
            {
                return;
            }
            var currentTransport = GetCurrentPlayerTransport();
            _currentTravelDialog = GameManager.Instance.DisplayManager.ShowDialogView("MapPlaceInfoDialog", new Dictionary<string, object>
            {
                {"travel_manager", this},
                {"map_place_data", place},
                {"from_map_place_data", _globalWorldController.PlayerController.CurrentPlaceOnGlobalMap},
                {"current_player_transport", currentTransport},
                {"player_fuel_amount", GetFuelAmount(currentTransport)}
            });
            // The handler is detached again in OnDialogClosed, so each dialog holds one
            // subscription at most.
            _currentTravelDialog.OnCloseAction += OnDialogClosed;
        }

        public void StartTravel(GlobalMapPlace destinationPlace, GlobalBoatController currentTransport, int needFuelAmount)
        {
            // The save is made before fuel is removed and positions change, so it holds the
            // pre-travel state.
            GameManager.Instance.DataManager.MainGameLogic.SaveLoadManager.SaveGame();
            RemoveFuelAmount(currentTransport, needFuelAmount);
            _globalWorldController.PlayerController.UpdateLocalPosition(destinationPlace, destinationPlace.PlaceData.AfterTravelPositoin, destinationPlace.PlaceData.AfterTravelRotation);
            currentTransport.UpdateLocalPosition(destinationPlace, destinationPlace.PlaceData.AfterTravelPositoin, destinationPlace.PlaceData.AfterTravelRotation);
            _globalWorldController.EnterToMapObject(destinationPlace);
        }

        private GlobalBoatController GetCurrentPlayerTransport()
        {
            PlayerViewController playerViewController = GameManager.Instance.DataManager.MainGameLogic.LevelManager.Player;
            if (playerViewController != null && playerViewController.WorldInteractionController.SceneBoatViewController != null)
            {
                return playerViewController.WorldInteractionController.SceneBoatViewController.GetGlobalModel();
            }
            return null;
        }

        /// <summary>
        /// Total fuel the player can spend: the gasoline_cell count in inventory plus the boat
        /// tank, or the inventory alone without a boat.
        /// </summary>
        private int GetFuelAmount(GlobalBoatController currentTransport)
        {
            int fuelAmount = _globalWorldController.PlayerController.InventoryController.PlayerInventory.GetAmountResourceByName("gasoline_cell");
            if (currentTransport != null)
            {
                fuelAmount += currentTransport.GasTank.GetFuelAmount();
            }
            return fuelAmount;
        }

        /// <summary>
        /// Spends inventory cells first and takes the rest from the boat tank: needing 5 with 3
        /// cells removes 3 cells and 2 from the tank's fuel slot.
        /// </summary>
        private void RemoveFuelAmount(GlobalBoatController currentTransport, int amount)
        {
            int fuelAmount = _globalWorldController.PlayerController.InventoryController.PlayerInventory.GetAmountResourceByName("gasoline_cell");
            if (fuelAmount >= amount)
            {
                _globalWorldController.PlayerController.InventoryController.PlayerInventory.RemoveAmountResourceByName("gasoline_cell", amount);
            }
            else
            {
                amount -= fuelAmount;
                _globalWorldController.PlayerController.InventoryController.PlayerInventory.RemoveAmountResourceByName("gasoline_cell", fuelAmount);
                if (currentTransport != null)
                {
                    currentTransport.GasTank.FuelSlot.RemoveItems(amount);
                }
            }
        }

        private void OnDialogClosed(UiBaseView dialog)
        {
            dialog.OnCloseAction -= OnDialogClosed;
            _lastClosedDialogTime = Time.time;
        }

        #endregion
    }
}
