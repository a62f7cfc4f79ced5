/*
 * Map dialog for moving between three islands. On initialization it wires the click handlers,
 * localizes the island labels and places the player marker on the island that matches the selected
 * scene. Clicking an island always saves the game first. If travel is allowed and the island is
 * not the current scene, it loads that island's scene data and closes; clicking the current island
 * does nothing more. If travel is refused, a warning dialog opens and this dialog closes.
 */
using Models.Items;
using Controllers.GameScenesManagement;
using Controllers.MainManagers;
using UI.UiBaseControllers;
using System.Collections.Generic;
using UnityEngine;

namespace UI.GameUi.GameDialogs
{
    /// <summary>
    /// Интерфейс перемещения по странам
    /// </summary>
    public class WorldMapDialogView : UiBaseDialogView
    {
        public GameObject CloseWindowButton;
        public GameObject PlayerPositionMarker;
        public GameObject MainIsland;
        public UILabel MainIslandLabel;
        public GameObject HarborIsland;
        public UILabel HarborIslandLabel;
        public GameObject LootIsland;
        public UILabel LootIslandLabel;

        private Dictionary<ItemBase, int> _travelPrice;
        private Dictionary<ItemBase, int> _travelPriceAlt;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            UIEventListener.Get(MainIsland).onClick += OnIslandClicked;
            UIEventListener.Get(HarborIsland).onClick += OnIslandClicked;
            UIEventListener.Get(LootIsland).onClick += OnIslandClicked;

            UIEventListener.Get(CloseWindowButton).onClick += OnCloseClicked;

            RefreshPosition();

            MainIslandLabel.text = Localization.Get("isl-MainIsland");
            HarborIslandLabel.text = Localization.Get("isl-HarborIsland");
            LootIslandLabel.text = Localization.Get("isl-LootIsland");

            RefreshPosition();
        }

        private void RefreshPosition()
        {
            var currentScene = GameManager.DataManager.MainGameLogic.LevelManager.SelectedScene;

            // A scene name other than these three leaves the marker where it was.
            switch (currentScene.SceneName)
            {
                case "MainIsland":
                    PlayerPositionMarker.transform.localPosition = MainIsland.transform.localPosition;
                    break;

                case "HarborIsland":
                    PlayerPositionMarker.transform.localPosition = HarborIsland.transform.localPosition;
                    break;

                case "LootIsland":
                    PlayerPositionMarker.transform.localPosition = LootIsland.transform.localPosition;
                    break;
            }
        }

        private void OnIslandClicked(GameObject go)
        {

			// The save runs before any travel check, so every island click saves, even a click on
			// the current island.
			GameManager.DataManager.MainGameLogic.SaveLoadManager.SaveGame(false);

            if (CanTravel())
            {
                var currentScene = GetCurrentScene();

                // Each island name here must match both the selected scene's SceneName and a key
                // in ScenesData, which LoadIsland reads.
                if (go == MainIsland && currentScene != "MainIsland")
                {
                    LoadIsland("MainIsland");
                    Close();
                }
                else if (go == HarborIsland && currentScene != "HarborIsland")
                {
                    LoadIsland("HarborIsland");
                    Close();
                }
                else if (go == LootIsland && currentScene != "LootIsland")
                {
                    LoadIsland("LootIsland");
                    Close();
                }
            }
            else
            {
                var localizedText = string.Format(Localization.Get("ui-you_need_to_have_to_travel"), 2, 2, 2);
                // The WarningDialog receives the text already formatted and its title as a
                // localization key.
                var dialogCloseParams = new Dictionary<string, object>
                {
                    {"localizedText", localizedText},
                    {"title", "ui-warning"}
                };

                GameManager.DisplayManager.ShowDialogView("WarningDialog", dialogCloseParams);
                Close();
            }
        }

        private string GetCurrentScene()
        {
            return GameManager.DataManager.MainGameLogic.LevelManager.SelectedScene.SceneName;
        }

        private void LoadIsland(string islandName)
        {
            // Looks up the island's scene data by name and hands it to the level manager;
            // OnIslandClicked closes the dialog after this call.
            var gameSceneData = ModelsManager.ModelsData.ScenesData[islandName];
            GameManager.DataManager.MainGameLogic.LevelManager.TravelToGameLevelScene(gameSceneData);
        }

        public bool CanTravel()
        {
            return true;
        }

        private void PayTravelPrice(Dictionary<ItemBase, int> price)
        {
        }

        private void OnCloseClicked(GameObject go)
        {
            Close();
        }
    }
}
