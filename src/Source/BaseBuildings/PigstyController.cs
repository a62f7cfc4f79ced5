/*
 * Specializes the farm building for pigs: the animal item is "pig", the feed item is
 * "wheat_grain", and the panel uses the "pigsty_panel" view data. It shows one of three pig models
 * per occupied animal slot.
 */
using Controllers.Characters.PlayerControllers;
using static Models.FactoryManager;
using Models.Items;
using UI.GameUi.GameInventory;
using UnityEngine;
using MainManagers = Controllers.MainManagers;

namespace Controllers.World.BaseBuildings
{
    public class PigstyController : FarmBaseBuilding
    {
        public GameObject PigModel1;
        public GameObject PigModel2;
        public GameObject PigModel3;

        protected override ItemBase GetAnimalItem()
        {
            return ItemBasePool.GetItem("pig");
        }

        protected override ItemBase GetFeedItem()
        {
            return ItemBasePool.GetItem("wheat_grain");
        }

        protected override void UpdateAnimalModel()
        {
            // Each model index matches an animal slot index, so the three models follow the three
            // slot states in order.
            PigModel1.SetActive(_animalSlotsState[0]);
            PigModel2.SetActive(_animalSlotsState[1]);
            PigModel3.SetActive(_animalSlotsState[2]);
        }

        protected override ChickenCoopPanel ShowPanel(PlayerViewController pvc)
        {
            var panel = pvc.PlayerUiController.GameScreenView.PlayerInventoryInteractionPanel;
            return panel.ShowWithParams(new System.Collections.Generic.Dictionary<string, object>()
                {
                    { "custom_panel", "ChickenCoopPanel" },
                    { "custom_view_data", MainManagers.ModelsManager.ModelsData.CustomPanelViews["pigsty_panel"]}
                }) as ChickenCoopPanel;
        }
    }
}
