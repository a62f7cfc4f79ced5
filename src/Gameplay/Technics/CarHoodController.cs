/*
 * Opens the car condition panel inside the player's inventory interaction panel when the hood is
 * used, handing it the car controller as the model and the "carhood_panel" entry of the custom
 * panel views. Initialize stores the game manager and the car, and it has to run before Use, which
 * reads both.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Controllers.MainManagers;
using Assets.Scripts.Controllers.MainManagers.ModelsManager;
using Assets.Scripts.Models.Interactive.Electricity.Base;
using Assets.Scripts.Models.Interactive.Interfaces;
using Assets.Scripts.Models.LevelEntities;
using Assets.Scripts.UI.Base.ViewControllerBase;
using Assets.Scripts.UI.GameUi.GameInventory;
using Assets.Scripts.UI.Panels.Base;
using UnityEngine;

namespace Assets.Scripts.Controllers.World.Technics
{
    public class CarHoodController : MonoBehaviour, IBaseInteractive
    {
        private GameManager _gameManager;
		private MainCarController _carController;

		public bool OneTimeUse { get; set; }
		
		/// <summary>
		/// Must be called before Use, because Use reaches the inventory panel through the game
		/// manager stored here and passes the car stored here as the panel model.
		/// </summary>
		public void Initialize(MainCarController carController)
		{
			_gameManager = GameManager.Instance;
			_carController = carController;
		}
		
		/// <summary>
		/// The player argument is not read. The panel is found through the level's player instead,
		/// and the call always reports success.
		/// </summary>
		public bool Use(PlayerViewController pvc = null)
        {
            var playerInventory = _gameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            playerInventory.ShowWithParams(new Dictionary<string, object>
            {
                { "custom_panel",             "CarConditionPanel"},
                { "model",                    _carController},
                { "custom_view_data",         ModelsData.CustomPanelViews["carhood_panel"]},
            });
            return true;
        }

        /// <summary>
        /// Always false, so the hood never reports itself as busy.
        /// </summary>
        public bool IsUsing()
        {
            return false;
        }
    }
}
