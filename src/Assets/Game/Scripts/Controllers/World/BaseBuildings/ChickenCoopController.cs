/*
 * The chicken coop variant of FarmBaseBuilding. It names chicken as the animal and wheat grain as
 * the feed, and shows each of three chicken models when the matching slot state is true. It opens
 * the player's inventory interaction panel as the custom "ChickenCoopPanel", with its view data
 * from ModelsData.
 */
using System.Collections.Generic;
using Controllers.Characters.PlayerControllers;
using Controllers.MainManagers;
using Models;
using Models.Items;
using UI.GameUi.GameInventory;
using UnityEngine;

namespace Controllers.World.BaseBuildings
{
    public class ChickenCoopController : FarmBaseBuilding
    {
        public GameObject ChickenModel1;
        public GameObject ChickenModel2;
        public GameObject ChickenModel3;


        protected override ItemBase GetAnimalItem()
        {
            return FactoryManager.ItemBasePool.GetItem("chicken");
        }

        protected override ItemBase GetFeedItem()
        {
            return FactoryManager.ItemBasePool.GetItem("wheat_grain");
        }

        protected override void UpdateAnimalModel()
        {
            // Reads slots 0 to 2, so the slot state list needs at least three entries.
            ChickenModel1.SetActive(_animalSlotsState[0]);
            ChickenModel2.SetActive(_animalSlotsState[1]);
            ChickenModel3.SetActive(_animalSlotsState[2]);
        }

        protected override ChickenCoopPanel ShowPanel(PlayerViewController pvc)
        {
            PlayerInventoryInteractionPanel panel = pvc.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            // The result is cast with as, so it is null if the returned panel is not a
            // ChickenCoopPanel.
            return panel.ShowWithParams(new Dictionary<string, object>()
            {
                {"custom_panel", "ChickenCoopPanel"},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["chicken_coop_panel"]}
            }) as ChickenCoopPanel;
        }
    }
}
