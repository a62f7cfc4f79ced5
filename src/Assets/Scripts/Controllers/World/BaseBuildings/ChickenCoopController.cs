/*
 * Specializes the farm building for chickens: chickens are the animal, wheat grain is the feed,
 * and three chicken models are shown or hidden to match the three animal slots. Its panel uses the
 * chicken coop view data instead of the default view.
 */
using System.Collections.Generic;
using Assets.Scripts.Controllers.Characters.PlayerControllers;
using Assets.Scripts.Models.FactoryManager;
using Assets.Scripts.Models.Items;
using Assets.Scripts.UI.GameUi.GameInventory;
using UnityEngine;
using Assets.Scripts.Controllers.MainManagers;

namespace Assets.Scripts.Controllers.World.BaseBuildings
{
    public class ChickenCoopController : FarmBaseBuilding
    {
        public GameObject ChickenModel1;
        public GameObject ChickenModel2;
        public GameObject ChickenModel3;

        protected override ItemBase GetAnimalItem()
        {
            return ItemBasePool.GetItem("chicken");
        }
        
        protected override ItemBase GetFeedItem()
        {
            return ItemBasePool.GetItem("wheat_grain");
        }

        /// <summary>
        /// Indexes 0 to 2 match the three slots FarmBaseBuilding allocates; each model is visible
        /// only while its slot holds a chicken.
        /// </summary>
        protected override void UpdateAnimalModel()
        {
            ChickenModel1.SetActive(_animalSlotsState[0]);
            ChickenModel2.SetActive(_animalSlotsState[1]);
            ChickenModel3.SetActive(_animalSlotsState[2]);
        }

        protected override ChickenCoopPanel ShowPanel(PlayerViewController pvc)
        {
            var panelBase = pvc.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            return panelBase.ShowWithParams(new Dictionary<string, object>
            {
                {"custom_panel", "ChickenCoopPanel"},
                {"custom_view_data", ModelsManager.ModelsData.CustomPanelViews["chicken_coop_panel"]}
            }) as ChickenCoopPanel;
        }
    }
}
